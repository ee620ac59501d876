/*
 * Hides the Android soft keyboard for the current activity, then clears focus from the window.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Views.InputMethods;
using Microsoft.Maui.ApplicationModel;

namespace Privezo.Mobile.App.Platforms;

public static class KeyboardHelper
{
    public static void HideKeyboard()
    {
        // Returns quietly when the input method service is unavailable.
        if (Platform.AppContext.GetSystemService(Context.InputMethodService) is not InputMethodManager inputMethodManager)
        {
            return;
        }

        Activity activity = Platform.CurrentActivity;
        // The token comes from the focused view; with nothing focused it is null.
        IBinder? windowToken = activity.CurrentFocus?.WindowToken;
        inputMethodManager.HideSoftInputFromWindow(windowToken, HideSoftInputFlags.None);
        activity.Window!.DecorView.ClearFocus();
    }
}
