using CommunityToolkit.Mvvm.Messaging;
using Privezo.Mobile.App.Models;
using Privezo.Mobile.App.ViewModels;
using Privezo.Mobile.App.ViewModels.Startup;
using Privezo.Mobile.App.Views;
using Privezo.Mobile.App.Views.Startup;

namespace Privezo.Mobile.App
{
    /// <summary>
    /// AppShell
    /// </summary>
    public partial class AppShell : Shell
    {
        /// <summary>
        /// AppShell
        /// </summary>
        public AppShell()
        {
            // Builds the loading page, sign-in page and tab bar declared in AppShell.xaml, so the
            // shell's items exist before the binding context is assigned.
            InitializeComponent();

            // Register routes for navigation
            Routing.RegisterRoute(nameof(MediaContentPage), typeof(MediaContentPage));
            // Route names equal the class names, so navigation by nameof(MyPage) pushes a new page
            // onto the stack instead of selecting a tab.
            Routing.RegisterRoute(nameof(MyPage), typeof(MyPage));

            // Set the BindingContext of the Shell
            BindingContext = new AppShellViewModel();
        }
    }
}
