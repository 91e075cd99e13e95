/*
 * Stand-in for the parts of .NET MAUI that StudyApp.Maui's MauiProgram, App, MainPage and Services
 * call. MAUI and its BlazorWebView need the MAUI workload and a device; here the app builder is an
 * ASP.NET Core builder, so the app's services and the served window share one container.
 */
using System.Collections.Concurrent;
using Microsoft.AspNetCore.Components.WebView.Maui;

namespace Microsoft.Maui
{
    public interface IActivationState
    {
    }
}

namespace Microsoft.Maui.Hosting
{
    public interface IFontCollection
    {
        IFontCollection AddFont(string filename, string? alias = null);
    }

    /// <summary>The browser shows the app in its own fonts, so font files are ignored.</summary>
    internal sealed class FontCollection : IFontCollection
    {
        public IFontCollection AddFont(string filename, string? alias = null) => this;
    }

    public sealed class MauiAppBuilder
    {
        public MauiAppBuilder()
        {
            Web = WebApplication.CreateBuilder(new WebApplicationOptions
            {
                Args = StudyApp.Maui.MauiHost.Args,
                ApplicationName = typeof(MauiAppBuilder).Assembly.GetName().Name,
                ContentRootPath = AppContext.BaseDirectory
            });
            // The served files (app.css, blazor.web.js) come from the referenced projects and packages.
            Web.WebHost.UseStaticWebAssets();
        }

        internal WebApplicationBuilder Web { get; }

        public IServiceCollection Services => Web.Services;

        public ConfigurationManager Configuration => Web.Configuration;

        public MauiAppBuilder UseMauiApp<TApp>() where TApp : Microsoft.Maui.Controls.Application
        {
            Services.AddSingleton<Microsoft.Maui.Controls.Application, TApp>();
            return this;
        }

        public MauiAppBuilder ConfigureFonts(Action<IFontCollection> configureDelegate)
        {
            configureDelegate(new FontCollection());
            return this;
        }

        public MauiApp Build() => new(Web.Build());
    }

    public sealed class MauiApp
    {
        internal MauiApp(WebApplication web) { Web = web; }

        internal WebApplication Web { get; }

        public IServiceProvider Services => Web.Services;

        public static MauiAppBuilder CreateBuilder() => new();
    }
}

namespace Microsoft.Maui.Controls
{
    public class Page
    {
    }

    public class ContentPage : Page
    {
        public object? Content { get; set; }
    }

    public class Window
    {
        public Window(Page page) { Page = page; }

        public Page Page { get; }

        public string? Title { get; set; }

        public event EventHandler? Destroying;

        internal void Destroy() => Destroying?.Invoke(this, EventArgs.Empty);
    }

    public class Application
    {
        protected virtual Window CreateWindow(IActivationState? activationState) => throw new NotSupportedException("The app builds no window.");

        internal Window OpenWindow() => CreateWindow(null);
    }
}

namespace Microsoft.Maui.Storage
{
    public static class FileSystem
    {
        /// <summary>A folder of the app's own under the user's local application data.</summary>
        public static string AppDataDirectory => Directory.CreateDirectory(Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "StudyApp")).FullName;
    }

    /// <summary>Keeps its values for the run of the program.</summary>
    public sealed class Preferences
    {
        private readonly ConcurrentDictionary<string, object?> _values = new();

        public static Preferences Default { get; } = new();

        public T Get<T>(string key, T defaultValue) => _values.TryGetValue(key, out var value) && value is T typed ? typed : defaultValue;

        public void Set<T>(string key, T value) => _values[key] = value;

        public void Remove(string key) => _values.TryRemove(key, out _);
    }
}

namespace Microsoft.Maui.Devices
{
    public enum DeviceIdiom
    {
        Phone,
        Tablet,
        Desktop
    }

    /// <summary>Reports the machine the stand-in runs on, as a desktop.</summary>
    public sealed class DeviceInfo
    {
        public static DeviceInfo Current { get; } = new();

        public DeviceIdiom Idiom => DeviceIdiom.Desktop;

        public string Manufacturer => "PC";

        public string Model => Environment.MachineName;
    }
}

namespace Microsoft.AspNetCore.Components.WebView.Maui
{
    public class RootComponent
    {
        public string Selector { get; set; } = string.Empty;

        public Type ComponentType { get; set; } = typeof(object);
    }

    public class BlazorWebView
    {
        public string HostPage { get; set; } = string.Empty;

        public List<RootComponent> RootComponents { get; } = new();
    }

    public static class BlazorWebViewServiceCollectionExtensions
    {
        /// <summary>The window's components run as interactive Blazor Server components.</summary>
        public static IServiceCollection AddMauiBlazorWebView(this IServiceCollection services)
        {
            services.AddRazorComponents().AddInteractiveServerComponents();
            return services;
        }
    }
}
