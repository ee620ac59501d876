/*
 * Lists tag categories and generic tags from the API, keeping each list in the cache service under
 * its own key for up to an hour.
 */
using Privezo.Mobile.App.Models;

namespace Privezo.Mobile.App.Services;

public class TagService : ApiServiceBase, ITagService
{
    private static readonly TimeSpan CacheAge = TimeSpan.FromHours(1);
    private readonly ICacheService _cacheService;

    public TagService(IHttpsClientHandlerService handlerService, ICacheService cacheService) : base(handlerService)
    {
        _cacheService = cacheService;
    }

    public async Task<IEnumerable<Category>> ListCategories(bool useCache = true, CancellationToken cancellationToken = default) =>
        await List<Category>(CacheKeys.TAG_CATEGORIES, "/tags/categories", useCache, cancellationToken);

    public async Task<IEnumerable<GenericTag>> ListGenericTags(bool useCache = true, CancellationToken cancellationToken = default) =>
        await List<GenericTag>(CacheKeys.TAG_GENERICTAGS, "/tags/generic", useCache, cancellationToken);

    /// <summary>
    /// useCache false skips the cache read but still stores the fresh list, so the next cached call
    /// sees it. A miss, an entry older than CacheAge, or a null stored from an empty API answer all
    /// fetch again.
    /// </summary>
    private async Task<List<T>> List<T>(string cacheKey, string path, bool useCache, CancellationToken cancellationToken)
    {
        var list = useCache ? await _cacheService.Get<List<T>>(cacheKey, CacheAge, cancellationToken) : null;
        if (list == null)
        {
            list = await Get<List<T>>(path, null, cancellationToken);
            await _cacheService.Set(cacheKey, list);
        }
        return list;
    }
}
