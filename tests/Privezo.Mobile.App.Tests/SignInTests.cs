/*
 * Covers the PIN login page. Each test calls Start, enters a PIN through SignIn, and checks the
 * route, the saved user, the alerts or the PIN boxes. Different PINs select different server
 * accounts: a regular user, a guest, and a wrong PIN.
 */
using Privezo.Mobile.App.Controls;
using Privezo.Mobile.App.Models;

namespace Privezo.Mobile.App.Tests;

public class SignInTests : AppTest
{
    [Fact]
    public void RightPin_SavesTheUser_AndOpensToday()
    {
        Start();
        SignIn("1234");

        Assert.Equal("//HomeTabs/TodayPage", Route);
        var saved = Ui(AppUser.Load);
        Assert.Equal("Anna", saved?.Name);
        Assert.False(saved?.IsGuest);
        Assert.NotNull(saved?.AuthToken?.RefreshToken);
    }

    [Fact]
    public void WrongPin_Alerts_AndLeavesThePageReadyForAnotherTry()
    {
        Start();
        SignIn("1111");

        Assert.Equal("Oops: Wrong PIN. Please try again.", Assert.Single(Host.Alerts));
        Assert.Equal("//LoginPage", Route);
        Assert.Null(Ui(() => App.AppUser));
        // After a wrong PIN, every Entry line must end in ": ", meaning all boxes were emptied for
        // the next try.
        Assert.DoesNotContain(Screen.Split('\n'), l => l.StartsWith("Entry") && !l.EndsWith(": "));

        SignIn("1234");
        Assert.Equal("//HomeTabs/TodayPage", Route);
    }

    [Fact]
    public void Offline_AsksToCheckTheInternet()
    {
        Start();
        Host.Connectivity.NetworkAccess = NetworkAccess.None;
        SignIn("1234");

        Assert.Equal("Oops: Check your internet connection and try again.", Assert.Single(Host.Alerts));
        Assert.Equal("//LoginPage", Route);
    }

    [Fact]
    public void GuestAccount_SignsInAsGuest()
    {
        Start();
        SignIn("9999");

        Assert.Equal("//HomeTabs/TodayPage", Route);
        Assert.True(Ui(() => App.AppUser.IsGuest));
        Host.Tap("Me");
        Assert.Contains("Label: Guest user", Screen);
        // A guest has no age, so the age slot renders as a bare " - ".
        Assert.Contains("Label: Age:  - ; Language: English", Screen);
        Assert.DoesNotContain("Liked content", Screen);
    }

    [Fact]
    public void PinEntry_FocusesTheFirstEmptyBox_ClearsTheRest_AndSpillsASecondDigit()
    {
        Start();
        var boxes = Ui(() => Host.Elements().OfType<Entry>().ToList());
        var pinEntry = Ui(() => Host.Elements().OfType<PinEntry>().Single());

        // Focusing the third box while the second is empty moves focus back to the second, the
        // first empty box.
        Ui(() => boxes[0].Text = "1");
        Ui(() => boxes[2].Focus());
        Assert.True(Ui(() => boxes[1].IsFocused));

        // Two characters in one box keep the first there and spill the second into the next box,
        // which then takes focus.
        Ui(() => boxes[1].Text = "23");
        Assert.Equal(["1", "2", "3", ""], Ui(() => boxes.Select(b => b.Text ?? "").ToArray()));
        Assert.True(Ui(() => boxes[2].IsFocused));

        // Clearing a box also clears every box after it, and with fewer than four digits Pin stays
        // null.
        Ui(() => boxes[1].Text = "");
        Assert.Equal(["1", "", "", ""], Ui(() => boxes.Select(b => b.Text ?? "").ToArray()));
        Assert.Null(Ui(() => pinEntry.Pin));
    }
}
