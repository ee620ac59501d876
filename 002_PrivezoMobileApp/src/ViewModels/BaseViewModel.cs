using CommunityToolkit.Mvvm.ComponentModel;
using Privezo.Mobile.App.Models;
using Privezo.Mobile.App.Resources;

namespace Privezo.Mobile.App.ViewModels;

public partial class BaseViewModel : ObservableObject
{
    [ObservableProperty]
    private bool isBusy;

    [ObservableProperty]
    private string title;

    [ObservableProperty]
    private DateTime? loadedAt;

    /// <summary>
    /// Pushes the media page, which reads the item from the "MediaContent" query key.
    /// </summary>
    public virtual Task OpenMediaContent(MediaContent mediaContent) =>
        Shell.Current.GoToAsync("MediaContentPage", new Dictionary<string, object> { ["MediaContent"] = mediaContent });

    /// <summary>
    /// Greets the signed-in user by the time of day: morning before 12, afternoon before 18.
    /// </summary>
    public string ComposeGreeting()
    {
        var hour = DateTime.Now.Hour;
        var key = hour < 12 ? "GoodMorning" : hour < 18 ? "GoodAfternoon" : "GoodEvening";
        return App.LocalizationResourceManager.GetValue(key, App.AppUser?.Name ?? Strings.GuestUser);
    }
}
