using System.Collections.Concurrent;

namespace Privezo.Mobile.App.Services;

/// <summary>
/// Keeps values in memory for the app's lifetime.
/// </summary>
public class CacheService : ICacheService
{
    private readonly ConcurrentDictionary<string, (object Value, DateTime StoredAt)> _entries = new();

    /// <summary>
    /// A missing entry, one older than maxAge, or one of another type gives default.
    /// </summary>
    public Task<T> Get<T>(string key, TimeSpan? maxAge = default, CancellationToken cancellationToken = default)
    {
        if (_entries.TryGetValue(key, out var entry) && entry.Value is T value
            && (maxAge == null || DateTime.UtcNow - entry.StoredAt <= maxAge))
        {
            return Task.FromResult(value);
        }
        return Task.FromResult<T>(default);
    }

    public Task Set<T>(string key, T value)
    {
        _entries[key] = (value, DateTime.UtcNow);
        return Task.CompletedTask;
    }

    public void Clear() => _entries.Clear();
}
