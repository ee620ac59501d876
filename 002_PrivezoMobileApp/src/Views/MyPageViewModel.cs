/*
 * Loads personal page data through the auth service into the observable PageData, then re-raises
 * ShowLikedBar so bindings re-read the guest check. Failures become localized alerts. IsBusy
 * blocks overlapping loads and is reset in finally.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Privezo.Mobile.App.Models;
using Privezo.Mobile.App.Services;
using Privezo.Mobile.App.ViewModels;

namespace Privezo.Mobile.App.Views
{
    public partial class MyPageViewModel : BaseViewModel
    {
        /// <summary>
        /// Read fresh from App.AppUser on every access, so bound views pick up a change when Load
        /// raises notification for it.
        /// </summary>
        public bool ShowLikedBar => (!App.AppUser.IsGuest);

        [ObservableProperty]
        public MyPageData pageData;

        private readonly IAuthService _authService;
        private readonly IAlertService _alertService;
        public MyPageViewModel(IAuthService authService, IAlertService alertService)
        {
            _authService = authService;
            _alertService = alertService;
        }

        [RelayCommand]
        async Task SignOut()
        {
            await _authService.SignOut();
        }

        public async Task Load()
        {
            // A second call during a running load returns without fetching.
            if (IsBusy) return;
            try
            {
                IsBusy = true;
                PageData = await _authService.GetMyPageData();
                OnPropertyChanged(nameof(ShowLikedBar));
            }
            catch (HttpRequestException ex)
            {
                // A 401 means the session expired. Any other HTTP failure, even one without a
                // status code, shows the connection message.
                var message = ex.StatusCode == System.Net.HttpStatusCode.Unauthorized ?
                    App.LocalizationResourceManager.GetValue("LoginSessionExpired") :
                    App.LocalizationResourceManager.GetValue("ServerConnectionError");

                await _alertService.ShowAlertAsync(App.LocalizationResourceManager.GetValue("Oops"), message);
            }
            catch (Exception)
            {
                await _alertService.ShowAlertAsync(App.LocalizationResourceManager.GetValue("Oops"), App.LocalizationResourceManager.GetValue("ErrorOccured"));
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Overridden so the toolkit can generate a command that forwards to the base behavior.
        /// </summary>
        [RelayCommand]
        public override Task OpenMediaContent(MediaContent mediaContent) => base.OpenMediaContent(mediaContent);
    }
}
