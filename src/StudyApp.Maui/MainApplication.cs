/*
 * Android application class that builds the app through MauiProgram.CreateMauiApp. Its JNI handle
 * constructor lets the runtime create it.
 */
using Android.App;
using Android.Runtime;

namespace StudyApp.Maui;

[Application]
public class MainApplication : Microsoft.Maui.MauiApplication
{
	public MainApplication(IntPtr handle, JniHandleOwnership ownership)
		: base(handle, ownership)
	{
	}

	protected override Microsoft.Maui.Hosting.MauiApp CreateMauiApp() => MauiProgram.CreateMauiApp();
}
