/*
 * Launcher activity for the MAUI app; the listed configuration changes, such as rotation, keep the
 * activity instead of recreating it.
 */
using Android.App;
using Android.Content.PM;

namespace Privezo.Mobile.App;

[Activity(Theme = "@style/Maui.SplashTheme", MainLauncher = true,
    ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation | ConfigChanges.UiMode | ConfigChanges.ScreenLayout | ConfigChanges.SmallestScreenSize | ConfigChanges.Density)]
public class MainActivity : MauiAppCompatActivity
{
}
