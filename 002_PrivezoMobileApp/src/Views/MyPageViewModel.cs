using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Privezo.Mobile.App.Models;
using Privezo.Mobile.App.Services;
using Privezo.Mobile.App.ViewModels;

namespace Privezo.Mobile.App.Views
{
    public partial class MyPageViewModel : BaseViewModel
    {
        public bool ShowLikedBar => (!App.AppUser.IsGuest);

        [ObservableProperty]
        public MyPageData pageData;

        private readonly IAuthService _authService;
        public MyPageViewModel(IAuthService authService)
        {
            _authService = authService;
        }

        [RelayCommand]
        async Task SignOut()
        {
            await _authService.SignOut();
        }

        public async Task Load()
        {
            // A load already running makes this call return at once, so overlapping loads never
            // run.
            if (IsBusy) return;
            try
            {
                IsBusy = true;
                PageData = await _authService.GetMyPageData();
                // ShowLikedBar is computed, so it raises no change of its own; this notifies
                // bindings after each load, which can follow a sign-in as another user.
                OnPropertyChanged(nameof(ShowLikedBar));
            }
            finally
            {
                // Cleared in finally so a failed fetch does not leave later loads blocked.
                IsBusy = false;
            }
        }

        [RelayCommand]
        public override Task OpenMediaContent(MediaContent mediaContent) => base.OpenMediaContent(mediaContent);
    }
}
