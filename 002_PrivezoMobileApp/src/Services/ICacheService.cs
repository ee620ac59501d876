/*
 * Abstraction for an async keyed cache whose reads accept an optional maximum entry age, plus a
 * synchronous clear.
 */
namespace Privezo.Mobile.App.Services;

public interface ICacheService
{
    Task<T> Get<T>(string key, TimeSpan? maxAge = default, CancellationToken cancellationToken = default);
    Task Set<T>(string key, T value);
    void Clear();
}
