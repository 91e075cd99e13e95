/*
 * Android launcher activity that starts the app. Listed configuration changes such as rotation,
 * screen size or UI mode are handled without recreating the activity.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;

namespace StudyApp.Maui;

[Activity(Theme = "@style/Maui.SplashTheme", MainLauncher = true, ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation | ConfigChanges.UiMode | ConfigChanges.ScreenLayout | ConfigChanges.SmallestScreenSize | ConfigChanges.Density)]
public class MainActivity : Microsoft.Maui.MauiAppCompatActivity
{
}
