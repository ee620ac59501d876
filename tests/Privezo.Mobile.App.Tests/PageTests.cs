/*
 * Drives the search, profile and info pages end to end through the AppTest host. Each test calls
 * Start, signs in with a PIN and taps elements by their visible text. It then checks the rendered
 * Screen text, the Route, view-model state, or the alerts and browser launches the host records.
 * Failure paths come from setting Host.Connectivity to no network or pointing App.ApiUrl at a
 * local port.
 */
using Privezo.Mobile.App.Views;

namespace Privezo.Mobile.App.Tests;

public class PageTests : AppTest
{
    /// <summary>
    /// Maps the search view model's results to their encoded ids so that order and contents compare
    /// directly with a list; it is read again at each use, so it shows the latest search.
    /// </summary>
    private List<string?> Results => ViewModel<SearchPageViewModel>().SearchResults.Select(r => r.EncodedId).ToList();

    [Fact]
    public void Search_ByTextAndTag_ShowsCards_AndKeepsTagsCached()
    {
        Start();
        SignIn("1234");
        Host.Tap("Search");
        Assert.Contains("Label: Nature", Screen);
        Assert.Contains("Button: Relax", Screen);

        Host.Tap("Search...");
        Host.Type("walk");
        Host.Return();
        Assert.Equal(["c1"], Results);
        Assert.Contains("Label: Forest walk", Screen);

        Host.Tap("xmark");
        Assert.Equal("", ViewModel<SearchPageViewModel>().SearchText);

        Host.Tap("Relax");
        Assert.Equal(["c1", "c3", "c5"], Results);
        Host.Tap("Nature");
        Assert.Equal(["c1"], Results);
        Host.Tap("Forest walk");
        Assert.EndsWith("/SearchPage/MediaContentPage", Route);
        Host.Back();

        Host.Tap("Search...");
        Host.Type("zz");
        Host.Return();
        Assert.Contains("Label: No results", Screen);

        // With the network off, tapping a tag must raise exactly one alert, the connectivity
        // message.
        Host.Connectivity.NetworkAccess = NetworkAccess.None;
        Host.Tap("Relax");
        Assert.Equal("Oops: Check your internet connection and try again.", Assert.Single(Host.Alerts));

        // Nothing is expected to answer on port 1 of the loopback address. After leaving for Today
        // and coming back, the tags still show while the results stay empty, which is how the test
        // checks that tags are cached.
        App.ApiUrl = "http://127.0.0.1:1/api";
        Host.Tap("Today");
        Host.Tap("Search");
        Assert.Contains("Label: Nature", Screen);
        Assert.Empty(ViewModel<SearchPageViewModel>().SearchResults);
    }

    [Fact]
    public void Me_ShowsTheUser_AndLikedItems_AndSlidesTheSignOutPanel()
    {
        Start();
        SignIn("1234");
        Host.Tap("Evening stretch");
        Host.Tap("mediaElement");
        Host.Tap("Like");
        Host.Back();
        Host.Tap("Me");

        // Whole years of age: the current UTC year minus 1990, less one while today is still
        // before the birthday in the expression. For example, in year Y before that day it gives Y
        // - 1991.
        var age = DateTime.UtcNow.Year - 1990 - (DateTime.UtcNow < new DateTime(DateTime.UtcNow.Year, 5, 20) ? 1 : 0);
        Assert.Contains($"Label: Anna\nLabel: Age: {age}; Language: English\nLabel: Subscription: Premium\nLabel: Valid until 12/31/2027", Screen);
        Assert.Contains("Label: Liked content\nLabel: Evening stretch", Screen);

        // The panel is found by its StyleId. Each tap on the text toggles it, and the half-second
        // sleeps give the slide animation time before TranslationX is read: non-zero when open,
        // zero when closed.
        var panel = Ui(() => Host.Elements().OfType<Frame>().Single(f => f.StyleId == "frameUserLogout"));
        Host.Tap("Log in with a different user");
        Thread.Sleep(500);
        Assert.NotEqual(0, Ui(() => panel.TranslationX));
        Host.Tap("Log in with a different user");
        Thread.Sleep(500);
        Assert.Equal(0, Ui(() => panel.TranslationX));

        Host.Tap("Evening stretch");
        Assert.Equal("c4", ViewModel<MediaContentPageViewModel>().MediaContent?.EncodedId);

        // With the API unreachable, going back from the media page must end in exactly one
        // connection alert.
        App.ApiUrl = "http://127.0.0.1:1/api";
        Host.Back();
        Assert.Equal("Oops: Could not connect to the server.", Assert.Single(Host.Alerts));
    }

    [Fact]
    public void Info_ShowsTheAboutPage_AndOpensOutsideLinksInTheBrowser()
    {
        Start();
        SignIn("1234");
        Host.Tap("Info");

        // The about URL carries the language and a local-time stamp in yyyyMMddTHH form, so it
        // changes once an hour.
        var about = $"{App.ApiUrl}/about?lang=en&v={DateTime.Now:yyyyMMddTHH}";
        Assert.Contains($"WebView: {about}\nLink: App info\nLink: Website", Screen);
        Host.Tap("Website");
        Assert.Equal("https://www.example.org/", Assert.Single(Host.Browser.Opened).ToString());
        Assert.Contains($"WebView: {about}", Screen);

        // App info opens inside the WebView, not the browser: the opened list still holds only the
        // Website launch.
        Host.Tap("App info");
        Assert.Contains($"WebView: {App.ApiUrl}/appinfo", Screen);
        Assert.Single(Host.Browser.Opened);
    }
}
