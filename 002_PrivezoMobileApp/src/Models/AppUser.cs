using System.Text.Json;
using Privezo.Mobile.App.Extensions;

namespace Privezo.Mobile.App.Models;

/// <summary>
/// The signed-in user, kept as JSON under Preferences "AppUser".
/// </summary>
public class AppUser
{
    public string? Name { get; set; }
    public AuthTokenData? AuthToken { get; set; }
    public bool IsGuest { get; set; }

    public void Save() => Preferences.Set("AppUser", JsonSerializer.Serialize(this));

    /// <summary>
    /// The saved user, or null when none is saved.
    /// </summary>
    public static AppUser? Load() => Preferences.Get("AppUser", null)?.ParseJson<AppUser>();
}
