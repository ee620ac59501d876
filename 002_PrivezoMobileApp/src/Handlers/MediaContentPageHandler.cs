/*
 * Android page handler that switches the current activity between full-screen and normal display
 * by hiding or showing the system and navigation bars. Both methods act only on API 19 or later
 * and do nothing when the activity's window has no decor view.
 */
using Android.OS;
using Android.Views;
using AndroidX.Core.View;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Handlers;

namespace Privezo.Mobile.App.Handlers;

public class MediaContentPageHandler : PageHandler
{
    protected override Microsoft.Maui.Platform.ContentViewGroup CreatePlatformView()
    {
        return base.CreatePlatformView();
    }

    public void HideSystemUi()
    {
        if (Build.VERSION.SdkInt >= BuildVersionCodes.Kitkat)
        {
            var window = Platform.CurrentActivity;
            View? rootView = window.Window?.DecorView;
            if (rootView != null)
            {
                // Telling the window not to fit system windows lets content draw in the bars'
                // area. ShowSystemUi sets this back to true so content is inset again.
                WindowCompat.SetDecorFitsSystemWindows(window.Window!, false);
                WindowInsetsControllerCompat controller = new(window.Window!, rootView);
                controller.Hide(WindowInsetsCompat.Type.SystemBars() | WindowInsetsCompat.Type.NavigationBars());
                // Hidden bars reappear briefly when the user swipes from a screen edge.
                controller.SystemBarsBehavior = WindowInsetsControllerCompat.BehaviorShowTransientBarsBySwipe;

            }
        }
    }

    public void ShowSystemUi()
    {
        if (Build.VERSION.SdkInt >= BuildVersionCodes.Kitkat)
        {
            var window = Platform.CurrentActivity;
            View? rootView = window.Window?.DecorView;
            if (rootView != null)
            {
                WindowCompat.SetDecorFitsSystemWindows(window.Window!, true);
                WindowInsetsControllerCompat controller = new(window.Window!, rootView);
                controller.Show(WindowInsetsCompat.Type.SystemBars() | WindowInsetsCompat.Type.NavigationBars());
            }
        }
    }

}
