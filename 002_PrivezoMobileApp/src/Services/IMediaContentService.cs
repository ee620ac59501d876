/*
 * Declares the asynchronous contract for reading media content (today's list, a filtered search,
 * one item) and for reporting view, play and like events, each keyed by an encoded content id
 * string and optionally tied to a playlist id.
 */
using Privezo.Mobile.App.Models;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Privezo.Mobile.App.Services
{
    public interface IMediaContentService
    {
        Task<MediaContentListResult> GetContentsForToday(CancellationToken cancellationToken = default);
        /// <summary>
        /// Both filters default to null, so callers may pass either, both or neither.
        /// </summary>
        Task<MediaContentListResult> Search(string? searchStr = null, IEnumerable<int>? tagsIds = null, CancellationToken cancellationToken = default);
        Task<MediaContent> GetContent(string encodedMediaContentId, CancellationToken cancellationToken = default);
        Task PostMediaContentViewedEvent(string encodedMediaContentId, int? playlistId = null, CancellationToken cancellationToken = default);
        Task PostMediaContentPlayedEvent(string encodedMediaContentId, int? playlistId = null, CancellationToken cancellationToken = default);
        Task PostMediaContentLikedEvent(string encodedMediaContentId, bool liked, int? playlistId = null, CancellationToken cancellationToken = default);
    }
}
