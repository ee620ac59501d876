/*
 * Shows a MAUI page bound to its view model; each time it appears, the title is reset to a fresh
 * greeting and the view model's data is reloaded asynchronously.
 */
using LocalizationResourceManager.Maui;
using Privezo.Mobile.App.Models;
using Privezo.Mobile.App.Views;

namespace Privezo.Mobile.App.Views;

public partial class TodayPage : ContentPage
{
	readonly TodayPageViewModel _viewModel;
	readonly ILocalizationResourceManager _localizationResourceManager;

	public TodayPage(TodayPageViewModel viewModel, ILocalizationResourceManager localizationResourceManager)
	{
		InitializeComponent();
		// The view model serves as the binding context and is also kept for the appearing logic.
		BindingContext = _viewModel = viewModel;
		_localizationResourceManager = localizationResourceManager;
	}

	protected override async void OnAppearing()
	{
		_viewModel.Title = _viewModel.ComposeGreeting();

		base.OnAppearing();
		// Awaited after the base call, so the page shows before the reload finishes.
		await _viewModel.Reload();
	}
}
