/*
 * Builds the app's single window around MainPage. When that window is being destroyed, it checks
 * the singleton activation service and runs the demo reset only while demo mode is on.
 */
namespace StudyApp.Maui;
using Microsoft.Extensions.DependencyInjection;

public partial class App : Microsoft.Maui.Controls.Application
{
    private readonly IServiceProvider _serviceProvider;

    public App(IServiceProvider serviceProvider)
    {
        _serviceProvider = serviceProvider;
        InitializeComponent();
    }

    protected override Microsoft.Maui.Controls.Window CreateWindow(Microsoft.Maui.IActivationState? activationState)
    {
        var window = new Microsoft.Maui.Controls.Window(new MainPage()) { Title = "StudyApp Hub" };

        window.Destroying += (s, e) =>
        {
            try
            {
                var activationService = _serviceProvider.GetService<StudyApp.SharedUI.Services.ActivationService>();
                if (activationService != null && activationService.IsDemoMode)
                {
                    // The reset service is resolved in its own scope, so any scoped dependencies
                    // it has are disposed once the reset finishes.
                    using var scope = _serviceProvider.CreateScope();
                    var resetService = scope.ServiceProvider.GetService<StudyApp.Application.Interfaces.IDemoResetService>();
                    // Blocks until the reset completes, because the Destroying handler cannot
                    // await. Any exception is swallowed so it never leaves the handler.
                    resetService?.ResetDemoDataAsync().GetAwaiter().GetResult();
                }
            }
            catch
            {
            }
        };

        return window;
    }
}
