/*
 * Sets up the app: forces the dark theme, restores the culture saved under the "Culture"
 * preference, then builds the shell. It also holds app-wide static state: the signed-in user, its
 * auth token, the API base address and the supported languages. Restart swaps in a fresh shell on
 * the UI dispatcher.
 */
using Privezo.Mobile.App.Models;
using Microsoft.Extensions.Configuration;
using System.Globalization;
using System.Resources;
using Privezo.Mobile.App.Services.Helpers;
using LocalizationResourceManager.Maui;

namespace Privezo.Mobile.App;

public partial class App : Microsoft.Maui.Controls.Application
{
    public static string ApiUrl = "https://appdev.example/api";
    public static AppUser AppUser;
    /// <summary>
    /// Null whenever no user is signed in, because of the null-conditional access.
    /// </summary>
    public static AuthTokenData AuthToken => AppUser?.AuthToken;
    private readonly ILocalizationResourceManager _localizationResourceManager;
    public App(ILocalizationResourceManager localizationResourceManager)
    {
        UserAppTheme = Microsoft.Maui.ApplicationModel.AppTheme.Dark;
        InitializeComponent();

        _localizationResourceManager = localizationResourceManager;
        // The saved culture is applied before AppShell is created, so the first pages load in that
        // language.
        var savedLang = Preferences.Get("Culture", null);
        if (savedLang != null)
            if (savedLang != _localizationResourceManager.CurrentCulture.TwoLetterISOLanguageName)
            {
                _localizationResourceManager.CurrentCulture = new CultureInfo(savedLang);
            }
        MainPage = new AppShell();
    }
    public static ILocalizationResourceManager LocalizationResourceManager =>
ServiceHelper.GetService<ILocalizationResourceManager>();

    public static IEnumerable<string> AvailableLanguages => new[] { "ro", "hu" };

   

    public static void Restart()
    {
        (Current as App).MainPage.Dispatcher.Dispatch(() =>
        {
            (Current as App).MainPage = new AppShell();
        });
    }

    protected override void OnResume()
    {
        base.OnResume();
    }
}
