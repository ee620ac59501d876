using Privezo.Mobile.App.Models;
using Privezo.Mobile.App.Services;

namespace Privezo.Mobile.App.ViewModels.Startup;

public partial class LoadingPageViewModel : BaseViewModel
{
    private readonly IAuthService _authService;

    public LoadingPageViewModel(IAuthService authService)
    {
        _authService = authService;
    }

    /// <summary>
    /// A saved user goes on to the Today page, its access token renewed when expired; no saved
    /// user, or a refused renewal, goes to the sign-in page.
    /// </summary>
    public async Task Start()
    {
        App.AppUser = AppUser.Load();
        if (App.AppUser?.AuthToken != null && App.AuthToken.AccessTokenExpires < DateTime.UtcNow)
        {
            try
            {
                await _authService.RefreshToken();
            }
            catch (HttpRequestException)
            {
                App.AppUser = null;
            }
        }
        await Shell.Current.GoToAsync(App.AppUser == null ? "//LoginPage" : "//TodayPage");
    }
}
