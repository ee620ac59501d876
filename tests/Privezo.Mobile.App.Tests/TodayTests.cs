/*
 * Tests the Today page view model. Loading groups content into playlists and formats their titles,
 * and each kind of load failure maps to its own alert. A language sent by the server switches the
 * culture and reloads the page.
 */
using Privezo.Mobile.App.Views;

namespace Privezo.Mobile.App.Tests;

public class TodayTests : AppTest
{
    [Fact]
    public void Reload_GroupsItemsIntoPlaylists_AndShowsTheirTitlesFormatted()
    {
        Start();
        SignIn("1234");

        var viewModel = ViewModel<TodayPageViewModel>();
        Assert.Contains("Anna!", viewModel.Title);
        var playlists = viewModel.PlayLists;
        // Items group into playlists by id, in order; IsFirst and IsLast mark the two ends of the
        // playlist list.
        Assert.Equal([1, 2], playlists.Select(p => p.Id));
        Assert.Equal(["c1", "c2"], playlists[0].Items.Select(i => i.EncodedId));
        Assert.True(playlists[0].IsFirst && !playlists[0].IsLast && playlists[1].IsLast);
        Assert.NotNull(viewModel.LoadedAt);

        // The first label with FormattedText is the first playlist title, whose spans carry a bold
        // part and a plain part.
        var title = Ui(() => Host.Elements().OfType<Label>().First(l => l.FormattedText != null).FormattedText);
        Assert.Equal(["Morning", " calm"], title.Spans.Select(s => s.Text));
        Assert.Equal(FontAttributes.Bold, title.Spans[0].FontAttributes);
        Assert.Contains("Label: Evening wind-down & sleep", Screen);
    }

    [Fact]
    public void Reload_Failures_AlertAsWritten()
    {
        Start();
        SignIn("1234");
        var viewModel = ViewModel<TodayPageViewModel>();
        var apiUrl = App.ApiUrl;
        // Each Reload runs the command and settles before the next failure is set up, so the
        // alerts arrive in the listed order.
        void Reload()
        {
            Ui(() => viewModel.ReloadCommand.ExecuteAsync(null));
            Host.Settle();
        }

        Host.Connectivity.NetworkAccess = NetworkAccess.None;
        Reload();
        Host.Connectivity.NetworkAccess = NetworkAccess.Internet;
        // An unknown access token gives the session message and a missing path gives the connect
        // message. The app-info URL with a trailing "?" is reachable, but its reply yields the
        // generic error.
        Ui(() => App.AuthToken.AccessToken = "unknown");
        Reload();
        App.ApiUrl = apiUrl + "/missing";
        Reload();
        App.ApiUrl = apiUrl + "/appinfo?";
        Reload();

        Assert.Equal([
            "Oops: Check your internet connection and try again.",
            "Oops: Your session has expired. Please sign in again.",
            "Oops: Could not connect to the server.",
            "Oops: An error occurred."], Host.Alerts);
    }

    [Fact]
    public void ServerLanguage_SwitchesTheCulture_SavesIt_AndReloadsToday()
    {
        Start();
        SignIn("2345");

        Assert.Equal("//HomeTabs/TodayPage", Route);
        // PIN 2345 signs in an account whose server language is Romanian, and the chosen culture
        // is saved in Preferences under Culture.
        Assert.Equal("ro", Ui(() => Preferences.Get("Culture", null)));
        Assert.Contains("Tabs: Azi | Căutare | Info | Eu", Screen);
        Assert.Contains(", Ioana!", ViewModel<TodayPageViewModel>().Title);
        Assert.Equal("ro", Ui(() => App.LocalizationResourceManager.GetValue("ContentType_Text") == "Text" ? "ro" : "?"));
        Assert.DoesNotContain("Good", Screen);
    }
}
