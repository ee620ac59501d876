/*
 * Declares asynchronous listing of categories and generic tags; both calls take a useCache flag
 * that is true unless the caller passes false.
 */
using Privezo.Mobile.App.Models;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Privezo.Mobile.App.Services
{
    public interface ITagService
    {
        Task<IEnumerable<Category>> ListCategories(bool useCache = true, CancellationToken cancellationToken = default);
        Task<IEnumerable<GenericTag>> ListGenericTags(bool useCache = true, CancellationToken cancellationToken = default);
    }
}
