/*
 * Drives the media page by tapping labels on the text screen. After each step it checks the route,
 * the page's view model, the single MediaElement's state and source, and the events the API stored
 * for the user. The three tests cover a signed-in user's view, like, mute and bottom bar; the end
 * of playback compared with Back; and a guest whose taps post nothing.
 */
using CommunityToolkit.Maui.Core.Primitives;
using CommunityToolkit.Maui.Views;
using Privezo.Mobile.App.Views;

namespace Privezo.Mobile.App.Tests;

public class MediaTests : AppTest
{
    /// <summary>
    /// Single throws unless exactly one MediaElement is on screen.
    /// </summary>
    private MediaElement Media => Ui(() => Host.Elements().OfType<MediaElement>().Single());

    /// <summary>
    /// The bottom bar counts as shown when its Back image button appears in the screen text.
    /// </summary>
    private bool BottomBarShown => Screen.Contains("ImageButton: Back");

    [Fact]
    public void MediaPage_PostsViewed_PlaysPausesMutesLikes_AndHidesItsBar()
    {
        Start();
        SignIn("1234");
        Host.Tap("Forest walk");

        Assert.EndsWith("/TodayPage/MediaContentPage", Route);
        Assert.Equal("c1", ViewModel<MediaContentPageViewModel>().MediaContent?.EncodedId);
        // Opening the item from the today list posts a viewed event that carries playlist 1.
        Assert.Equal(("c1", (int?)1), UserState(1).Viewed.Select(v => (v.Item, v.Playlist)).Single());
        Assert.Equal(MediaElementState.Playing, Media.CurrentState);
        Assert.Equal("https://media.example/c1/manifest", Media.Source);

        // Tapping the player brings up the bottom bar, which holds the play, mute, like and info
        // buttons.
        Host.Tap("mediaElement");
        Assert.True(BottomBarShown);
        Host.Tap("Play or pause");
        Assert.Equal(MediaElementState.Paused, Media.CurrentState);

        // A nonzero volume is set first, so the second Mute must restore 0.6 rather than some
        // default.
        Ui(() => Media.Volume = 0.6);
        Host.Tap("Mute");
        Assert.Equal(0, Media.Volume);
        Host.Tap("Mute");
        Assert.Equal(0.6, Media.Volume);

        Host.Tap("Like");
        Assert.True(ViewModel<MediaContentPageViewModel>().MediaContent?.Liked);
        Assert.Contains("c1", UserState(1).Liked);

        Host.Tap("Play or pause");
        Assert.Equal(MediaElementState.Playing, Media.CurrentState);
        // After three seconds of playback, the test expects the bar to have hidden itself.
        Thread.Sleep(3000);
        Host.Settle();
        Assert.False(BottomBarShown);

        Host.Tap("mediaElement");
        Host.Tap("Info");
        Assert.Equal("//HomeTabs/AboutPage", Route);
    }

    [Fact]
    public void MediaPage_PlaybackEnd_MarksPlayed_AndGoesBack_WhileBackJustGoesBack()
    {
        Start();
        SignIn("1234");
        Host.Tap("Breathing basics");
        var item = ViewModel<MediaContentPageViewModel>().MediaContent!;
        // The end of playback marks the item as played, both in the view model and on the server,
        // and navigates back.
        Host.EndMedia();

        Assert.True(item.Played);
        Assert.Contains("c2", UserState(1).Played);
        Assert.Equal("//HomeTabs/TodayPage", Route);

        Host.Tap("Forest walk");
        Host.Tap("mediaElement");
        // Back also returns to the today page, but it posts no played event.
        Host.Tap("Back");
        Assert.Equal("//HomeTabs/TodayPage", Route);
        Assert.DoesNotContain("c1", UserState(1).Played);
    }

    [Fact]
    public void Guest_PostsNothing_AndCannotLike()
    {
        Start();
        // The test takes this PIN to sign in as the guest with user id 4.
        SignIn("9999");
        Host.Tap("Forest walk");
        Host.Tap("mediaElement");
        Host.Tap("Like");
        Host.EndMedia();

        Assert.Empty(UserState(4).Viewed);
        Assert.Empty(UserState(4).Liked);
        Assert.Empty(UserState(4).Played);
        Assert.Equal("//HomeTabs/TodayPage", Route);
    }
}
