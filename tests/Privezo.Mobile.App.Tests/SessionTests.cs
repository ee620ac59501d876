/*
 * Checks token renewal and sign-out. Tests change App.AuthToken through Ui, open a page that calls
 * the server, and then check the alerts, the stored user and the route.
 */
namespace Privezo.Mobile.App.Tests;

public class SessionTests : AppTest
{
    [Fact]
    public void TokenExpiringWithinFiveSeconds_IsRenewedBeforeTheCall()
    {
        Start();
        SignIn("1234");
        // Three seconds left falls inside the five-second margin, so the search call must refresh
        // first. The last assert loads the saved user to show that the new token was also
        // persisted.
        Ui(() => { App.AuthToken.AccessToken = "stale"; App.AuthToken.AccessTokenExpires = DateTime.UtcNow.AddSeconds(3); });

        Host.Tap("Search");

        Assert.Empty(Host.Alerts);
        Assert.Contains("Label: Nature", Screen);
        Assert.NotEqual("stale", Ui(() => App.AuthToken.AccessToken));
        Assert.NotEqual("stale", Ui(() => Privezo.Mobile.App.Models.AppUser.Load()!.AuthToken!.AccessToken));
    }

    [Fact]
    public void RefusedRefresh_EndsInLoginSessionExpired()
    {
        Start();
        SignIn("1234");
        Ui(() => { App.AuthToken.RefreshToken = "unknown"; App.AuthToken.AccessTokenExpires = DateTime.UtcNow; });

        Host.Tap("Search");

        Assert.Equal("Oops: Your session has expired. Please sign in again.", Assert.Single(Host.Alerts));
    }

    [Fact]
    public void SignOut_FromMeAndFromTheShell_ClearsTheUser_AndShowsLogin()
    {
        Start();
        SignIn("1234");
        Host.Tap("Me");
        Host.Tap("Sign out");

        Assert.Equal("//LoginPage", Route);
        Assert.Null(Ui(() => App.AppUser));
        Start();
        Assert.Equal("//LoginPage", Route);

        SignIn("1234");
        // The second sign-out path runs the shell view model's command directly, and Host.Settle
        // is called before the route is read.
        Ui(() => ((AppShellViewModel)Host.Shell.BindingContext).SignOutCommand.Execute(null));
        Host.Settle();
        Assert.Equal("//LoginPage", Route);
        Assert.Null(Ui(Privezo.Mobile.App.Models.AppUser.Load));
    }
}
