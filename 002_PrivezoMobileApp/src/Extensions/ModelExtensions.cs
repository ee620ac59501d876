using Microsoft.Maui.Graphics;
using Privezo.Mobile.App.Models;

namespace Privezo.Mobile.App.Extensions;
public static class ModelExtensions
{
    /// <summary>
    /// Gets the name of the subscription .
    /// </summary>
    /// <returns>The name of the subscription .</returns>
    /// <param name="subscriptionTier">Subscription tier.</param>
    public static string GetName(this SubscriptionTier subscriptionTier)
    {
        switch (subscriptionTier)
        {
            case SubscriptionTier.Free:
                return "Free";
            case SubscriptionTier.Basic:
                return "Basic";
            case SubscriptionTier.Medium:
                return "Medium";
            case SubscriptionTier.Premium:
                return "Premium";
            // Any tier value not listed here yields null, so callers must handle a null name.
            default://this should never happen
                return null;
        }
    }
    public static string GetName(this MediaContentType contentType)
    {
        // The resource key is "ContentType_" plus the enum member name, so renaming a member needs
        // a matching resource entry.
        return App.LocalizationResourceManager.GetValue($"ContentType_{contentType}");
    }
    /// <summary>
    /// Slightly modifies the color to have a unique background for the thumbnail
    /// </summary>
    public static Color Vary(this Color color, int hueDelta = 10, int satDelta = 10, int valueDelta = 10)
    {
        color.ToHsl(out var hue, out var sat, out var value);

        // The upper bound of Random.Next is exclusive, so the default delta gives an offset from
        // -0.10 to 0.09. Each channel is clamped to 0..1, so hue is capped at the ends rather than
        // wrapped.
        hue = Math.Min(1f, Math.Max(0f, hue + (Random.Shared.Next(-hueDelta, hueDelta) / 100f)));
        sat = Math.Min(1f, Math.Max(0f, sat + (Random.Shared.Next(-satDelta, satDelta) / 100f)));
        value = Math.Min(1f, Math.Max(0f, value + (Random.Shared.Next(-valueDelta, valueDelta) / 100f)));
        // No alpha is passed, so the source alpha is dropped and the result is opaque.
        return Color.FromHsla(hue, sat, value);
    }
}
