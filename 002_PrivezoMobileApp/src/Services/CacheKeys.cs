/*
 * Cache key constants; nameof makes each key's string equal to its own constant name, such as
 * "TAG_CATEGORIES".
 */
namespace Privezo.Mobile.App.Services;

public static class CacheKeys
{
    public const string AVAILABLE_LANGUAGES = nameof(AVAILABLE_LANGUAGES);
    public const string TAG_CATEGORIES = nameof(TAG_CATEGORIES);
    public const string TAG_GENERICTAGS = nameof(TAG_GENERICTAGS);
}
