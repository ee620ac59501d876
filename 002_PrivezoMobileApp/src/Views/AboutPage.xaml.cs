/*
 * Builds the about-page address from App.ApiUrl, the current two-letter language and an hourly
 * timestamp for the page's web view, with IsBusy set while navigating and cleared once navigation
 * ends.
 */
using Privezo.Mobile.App.Controls;
using Privezo.Mobile.App.Models;
using Privezo.Mobile.App.Services;
using Privezo.Mobile.App.ViewModels;

namespace Privezo.Mobile.App.Views;

public class AboutPageViewModel : BaseViewModel {
	
	public string WebViewTarget { get; set; }

	public AboutPageViewModel(IAuthService authService)
	{
		IsBusy = true;
		WebViewTarget = App.ApiUrl + "/about";
		// prevent caching
		WebViewTarget += "?lang=" + App.LocalizationResourceManager.CurrentCulture.TwoLetterISOLanguageName + "&v=" + System.DateTime.Now.ToString("yyyyMMddTHH"); 
	}
}

public partial class AboutPage  : ContentPage
{
	AboutPageViewModel _viewModel;

	public AboutPage(AboutPageViewModel viewModel)
	{
		InitializeComponent();

		BindingContext = _viewModel = viewModel;
	}

	private async void OnNavigating(object sender, WebNavigatingEventArgs e) {
		_viewModel.IsBusy = true;
		// Only the exact target address and links containing "/appinfo" load in place; any other
		// link is cancelled, busy is cleared, and the link opens in the system browser.
		if (e.Url != _viewModel.WebViewTarget && !e.Url.Contains("/appinfo")) // allow link to app details
		{
			e.Cancel = true;
            _viewModel.IsBusy = false;
			await Browser.OpenAsync(e.Url);
			
		}
	}

	private void OnNavigated(object sender, WebNavigatedEventArgs e) {
		_viewModel.IsBusy = false;
	}

}
