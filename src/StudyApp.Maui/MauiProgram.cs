/*
 * Registers the app's services, including a database file in the app data folder and
 * Preferences-backed session storage. It then builds the app and, before returning it,
 * synchronously seeds the database and deletes every user named "Demo Student".
 */
using Microsoft.Extensions.Logging;
using Microsoft.AspNetCore.Components.WebView.Maui;
using Microsoft.Extensions.DependencyInjection;
using StudyApp.Application.Interfaces;
using StudyApp.Infrastructure;
using StudyApp.Infrastructure.Data;
using StudyApp.Maui.Services;
using StudyApp.SharedUI.Services;
using StudyApp.SharedUI;

namespace StudyApp.Maui;

public static class MauiProgram
{
	public static MauiApp CreateMauiApp()
	{
		var builder = MauiApp.CreateBuilder();
		builder
			.UseMauiApp<App>()
			.ConfigureFonts(fonts =>
			{
				fonts.AddFont("OpenSans-Regular.ttf", "OpenSansRegular");
			});

		builder.Services.AddMauiBlazorWebView();

		var dbPath = System.IO.Path.Combine(Microsoft.Maui.Storage.FileSystem.AppDataDirectory, "studyapp_maui.db");
		builder.Services.AddStudyInfrastructure(dbPath);

		builder.Services.AddHttpClient();

		builder.Services.AddSingleton<IFormFactor, MauiFormFactor>();
		builder.Services.AddSingleton<ISessionStorage, MauiSessionStorage>();
		builder.Services.AddSingleton<ActivationService>();
		// Both registrations resolve the same ActivationService instance. Code asking for the
		// interface and the window handler asking for the concrete type therefore share one
		// demo-mode state.
		builder.Services.AddSingleton<IActivationService>(sp => sp.GetRequiredService<ActivationService>());

		var app = builder.Build();

		using (var scope = app.Services.CreateScope())
		{
			var db = scope.ServiceProvider.GetRequiredService<StudyAppDbContext>();
			StudyApp.Infrastructure.Data.DbSeeder.SeedAsync(db).GetAwaiter().GetResult();

			// Remove demo accounts.
			var demoAccounts = db.Users.Where(u => u.Name == "Demo Student").ToList();
			// Saves only when at least one demo account was found.
			if (demoAccounts.Any())
			{
				db.Users.RemoveRange(demoAccounts);
				db.SaveChanges();
			}
		}

		return app;
	}
}
