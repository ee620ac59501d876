/*
 * Sign-in page bound to the injected LoginPageViewModel.
 */
using Privezo.Mobile.App.ViewModels.Startup;

namespace Privezo.Mobile.App.Views.Startup;

public partial class LoginPage : ContentPage
{
    public LoginPage(LoginPageViewModel viewModel)
    {
        InitializeComponent();
        BindingContext = viewModel;
    }
}
