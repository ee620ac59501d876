/*
 * Reads media content lists and single items from the API and reports viewed, played and liked
 * events for one item. Reads go through Get and events through Post with the auth header; every
 * per-item path comes from ContentPath, and each event body carries the optional playlist id, null
 * when none is given.
 */
using Privezo.Mobile.App.Models;

namespace Privezo.Mobile.App.Services;

public class MediaContentService : ApiServiceBase, IMediaContentService
{
    public MediaContentService(IHttpsClientHandlerService handlerService) : base(handlerService)
    {
    }

    public Task<MediaContentListResult> GetContentsForToday(CancellationToken cancellationToken = default) =>
        Get<MediaContentListResult>("/content/today", null, cancellationToken);

    /// <summary>
    /// Only the filters given are sent: null or empty text and a null tag list leave their keys
    /// out, so a search with neither sends an empty query. Tags join as comma-separated ids, e.g.
    /// [3, 7] gives tags "3,7"; an empty list still adds a tags entry with an empty value.
    /// </summary>
    public Task<MediaContentListResult> Search(string? searchStr = null, IEnumerable<int>? tagsIds = null, CancellationToken cancellationToken = default)
    {
        var query = new Dictionary<string, string>();
        if (!string.IsNullOrEmpty(searchStr))
            query["text"] = searchStr;
        if (tagsIds != null)
            query["tags"] = string.Join(",", tagsIds);
        return Get<MediaContentListResult>("/content/search", query, cancellationToken);
    }

    public Task<MediaContent> GetContent(string encodedMediaContentId, CancellationToken cancellationToken = default) =>
        Get<MediaContent>(ContentPath(encodedMediaContentId), null, cancellationToken);

    public Task PostMediaContentViewedEvent(string encodedMediaContentId, int? playlistId = null, CancellationToken cancellationToken = default) =>
        Post(ContentPath(encodedMediaContentId) + "/viewed", new { playlist = playlistId }, true, cancellationToken);

    public Task PostMediaContentPlayedEvent(string encodedMediaContentId, int? playlistId = null, CancellationToken cancellationToken = default) =>
        Post(ContentPath(encodedMediaContentId) + "/played", new { playlist = playlistId }, true, cancellationToken);

    public Task PostMediaContentLikedEvent(string encodedMediaContentId, bool liked, int? playlistId = null, CancellationToken cancellationToken = default) =>
        Post(ContentPath(encodedMediaContentId) + "/liked", new { liked, playlist = playlistId }, true, cancellationToken);

    /// <summary>
    /// EscapeDataString keeps the id within one path segment, e.g. "a/b" becomes "/content/a%2Fb".
    /// </summary>
    private static string ContentPath(string encodedMediaContentId) => "/content/" + Uri.EscapeDataString(encodedMediaContentId);
}
