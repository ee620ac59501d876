/*
 * Checks what Start does with the saved user. With none, it shows login. A saved user gets its
 * culture restored and opens Today. An expired saved token is refreshed, or, if the refresh is
 * refused, the app returns to login.
 */
namespace Privezo.Mobile.App.Tests;

public class StartTests : AppTest
{
    [Fact]
    public void Start_WithNoSavedUser_ShowsTheLoginPage()
    {
        Start();

        Assert.Equal("//LoginPage", Route);
        Assert.Contains("Label: Enter your PIN", Screen);
        Assert.Equal(4, Screen.Split('\n').Count(l => l.StartsWith("Entry [Enter your PIN]")));
    }

    [Fact]
    public void Start_WithSavedUser_RestoresItsCultureAndGoesToToday()
    {
        Start();
        // PIN 3456 signs in a Hungarian-language account, so the second Start must restore hu and
        // the translated tab titles.
        SignIn("3456");
        Start();

        Assert.Equal("//HomeTabs/TodayPage", Route);
        Assert.Equal("hu", Ui(() => App.LocalizationResourceManager.CurrentCulture.TwoLetterISOLanguageName));
        Assert.Contains("Tabs: Ma | Keresés | Infó | Én", Screen);
        Assert.Contains("Zsófia!", Screen);
    }

    [Fact]
    public void Start_RenewsAnExpiredSavedToken_AndSignsInAgainWhenRefused()
    {
        Start();
        SignIn("1234");
        Ui(() => { App.AppUser.AuthToken.AccessTokenExpires = DateTime.UtcNow.AddMinutes(-1); App.AppUser.Save(); });
        Start();
        Assert.Equal("//HomeTabs/TodayPage", Route);
        Assert.True(Ui(() => App.AuthToken.AccessTokenExpires > DateTime.UtcNow));

        // An expired token plus an unknown refresh token makes the refresh at the next Start fail.
        Ui(() => { App.AppUser.AuthToken.AccessTokenExpires = DateTime.UtcNow.AddMinutes(-1); App.AppUser.AuthToken.RefreshToken = "unknown"; App.AppUser.Save(); });
        Start();
        Assert.Equal("//LoginPage", Route);
    }
}
