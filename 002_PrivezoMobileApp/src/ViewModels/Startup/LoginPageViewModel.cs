/*
 * Signs a user in with the PIN typed on the login page: Login gets tokens for the PIN, then
 * fetches the profile for the name and guest status, saves the user and opens the Today tab. An
 * HttpRequestException at any step clears App.AppUser and shows a localized alert instead.
 */
using System.Net;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Privezo.Mobile.App.Models;
using Privezo.Mobile.App.Services;

namespace Privezo.Mobile.App.ViewModels.Startup;

public partial class LoginPageViewModel : BaseViewModel
{
    private readonly IAuthService _authService;
    private readonly IAlertService _alertService;
    private readonly IConnectivity _connectivity;

    [ObservableProperty]
    private int? pin;

    public LoginPageViewModel(IAuthService authService, IAlertService alertService, IConnectivity connectivity)
    {
        _authService = authService;
        _alertService = alertService;
        _connectivity = connectivity;
    }

    /// <summary>
    /// Signs in with the PIN, saves the user and goes to the Today page.
    /// </summary>
    [RelayCommand]
    private async Task Login()
    {
        // IsBusy stops a second tap from starting another sign-in while one runs.
        if (Pin == null || IsBusy)
            return;

        if (_connectivity.NetworkAccess != NetworkAccess.Internet)
        {
            await _alertService.ShowAlertAsync(App.LocalizationResourceManager.GetValue("Oops"), App.LocalizationResourceManager.GetValue("CheckInternetAndTryAgain"));
            return;
        }

        try
        {
            IsBusy = true;
            App.AppUser = new AppUser { AuthToken = await _authService.AuthenticateUser(Pin.ToString()) };
            var pageData = await _authService.GetMyPageData(true);
            App.AppUser.Name = pageData.Name;
            App.AppUser.IsGuest = pageData.CurrentSubscription == SubscriptionTier.Guest;
            App.AppUser.Save();
            await Shell.Current.GoToAsync("//TodayPage");
        }
        catch (HttpRequestException ex)
        {
            App.AppUser = null;
            // Unauthorized means a wrong PIN; any other status, or none when the server could not
            // be reached, counts as a connection error.
            var message = ex.StatusCode == HttpStatusCode.Unauthorized ? "WrongPIN" : "ServerConnectionError";
            await _alertService.ShowAlertAsync(App.LocalizationResourceManager.GetValue("Oops"), App.LocalizationResourceManager.GetValue(message));
        }
        finally
        {
            // Runs after the navigation or the alert has finished, so the busy state covers them.
            IsBusy = false;
        }
    }
}
