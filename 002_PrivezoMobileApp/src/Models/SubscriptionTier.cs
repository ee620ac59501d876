namespace Privezo.Mobile.App.Models;

/// <summary>
/// Byte values run 0 to 3 in ascending plan order; Guest, the guest account's tier, stands apart.
/// </summary>
public enum SubscriptionTier : byte
{
    Free,
    Basic,
    Medium,
    Premium,
    Guest = 255
}
