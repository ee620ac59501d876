namespace Privezo.Mobile.App.Models;

/// <summary>
/// Byte values run 0 to 3 in ascending plan order.
/// </summary>
public enum SubscriptionTier : byte
{
    Free,
    Basic,
    Medium,
    Premium
}
