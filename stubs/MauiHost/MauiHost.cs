/*
 * Stand-in for the MAUI host program. It builds the app through StudyApp.Maui's MauiProgram, opens
 * the window through App, serves that window's BlazorWebView on 127.0.0.1 and raises the window's
 * Destroying when it stops. The same process stands in for the licence server, which refuses
 * every activation.
 */
using Microsoft.AspNetCore.Components.WebView.Maui;
using StudyApp.Application.Interfaces;

namespace StudyApp.Maui;

public static class MauiHost
{
    internal static string[] Args { get; private set; } = Array.Empty<string>();

    public static async Task Main(string[] args)
    {
        var web = await StartAsync(args);
        await web.WaitForShutdownAsync();
    }

    /// <summary>Builds the app and its window and starts serving it; stopping it closes the window.</summary>
    public static async Task<WebApplication> StartAsync(string[] args)
    {
        Args = args;
        var mauiApp = MauiProgram.CreateMauiApp();
        var window = mauiApp.Services.GetRequiredService<Microsoft.Maui.Controls.Application>().OpenWindow();
        HostPage.View = (BlazorWebView)((Microsoft.Maui.Controls.ContentPage)window.Page).Content!;

        var web = mauiApp.Web;
        web.Lifetime.ApplicationStopping.Register(window.Destroy);
        web.MapStaticAssets();
        web.UseAntiforgery();

        var licenseServerUrl = web.Configuration["LicenseServerUrl"];
        if (!string.IsNullOrEmpty(licenseServerUrl))
        {
            web.MapPost(new Uri(licenseServerUrl).AbsolutePath, () =>
                Results.Json(new ActivationResult(false, "This activation key is not valid for StudyApp."), statusCode: StatusCodes.Status403Forbidden));
        }

        web.MapRazorComponents<HostPage>()
            .AddAdditionalAssemblies(HostPage.View.RootComponents.Select(c => c.ComponentType.Assembly).Distinct().ToArray())
            .AddInteractiveServerRenderMode();

        await web.StartAsync();
        return web;
    }
}
