/*
 * Startup page whose view model runs each time it appears, loading the saved user and routing to
 * the login or Today page.
 */
using Privezo.Mobile.App.ViewModels.Startup;

namespace Privezo.Mobile.App.Views.Startup;

public partial class LoadingPage : ContentPage
{
    private readonly LoadingPageViewModel _viewModel;

    public LoadingPage(LoadingPageViewModel viewModel)
    {
        InitializeComponent();
        BindingContext = _viewModel = viewModel;
    }

    protected override async void OnAppearing()
    {
        base.OnAppearing();
        await _viewModel.Start();
    }
}
