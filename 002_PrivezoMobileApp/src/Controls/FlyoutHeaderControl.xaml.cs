/*
 * Shows the signed-in user's name in the flyout header, or a localized label for the guest
 * account.
 */
using Microsoft.Maui.Controls.Shapes;

namespace Privezo.Mobile.App.Controls;
public partial class FlyoutHeaderControl : VerticalStackLayout
{
    public FlyoutHeaderControl()
    {
        InitializeComponent();
        if (App.AppUser != null)
        {
            lblAppUserName.Text = App.AppUser.Name;
            // The literal account name "guest" is swapped for localized text. With no user, the
            // label keeps its markup default.
            if (lblAppUserName.Text == "guest")
            {
                lblAppUserName.Text = App.LocalizationResourceManager.GetValue("Guest");
            }
        }
    }
}
