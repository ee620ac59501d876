/*
 * Sign-out deletes the persisted "AppUser" preference, clears App.AppUser, then navigates to the
 * absolute "//LoginPage" route, resetting navigation.
 */
using CommunityToolkit.Mvvm.Input;
using Privezo.Mobile.App.ViewModels;

namespace Privezo.Mobile.App;

public partial class AppShellViewModel : BaseViewModel
{
    public AppShellViewModel()
    {
    }
    [RelayCommand]
    private async void SignOut()
    {
        if (Preferences.ContainsKey("AppUser"))
        {
            Preferences.Remove("AppUser");
        }

        App.AppUser = null;
        await Shell.Current.GoToAsync("//LoginPage");
    }
}
