using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using StudyApp.Application.Interfaces;
using StudyApp.Domain.Entities;
using StudyApp.Infrastructure.Data;
using StudyApp.Maui;
using StudyApp.SharedUI.Services;

namespace StudyApp.Tests;

public class MauiHostTests
{
    /// <summary>
    /// Starts the program as the MAUI stand-in does (CreateMauiApp, then the window through App),
    /// with its app data folder under a temporary directory.
    /// </summary>
    [Fact]
    public async Task Start_serves_the_gate_and_closing_the_window_resets_demo_data()
    {
        var dataHome = Directory.CreateTempSubdirectory("studyapp-host-").FullName;
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", dataHome);
        var dbPath = Path.Combine(Microsoft.Maui.Storage.FileSystem.AppDataDirectory, "studyapp_maui.db");
        using (var db = new StudyAppDbContext(new DbContextOptionsBuilder<StudyAppDbContext>().UseSqlite($"Data Source={dbPath}").Options))
        {
            db.Database.EnsureCreated();
            db.Users.AddRange(new User { Name = "Demo Student", IsActive = true }, new User { Name = "Maya", IsActive = true });
            db.SaveChanges();
        }

        var web = await MauiHost.StartAsync(new[] { "--urls=http://127.0.0.1:0" });
        var address = web.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>()!.Addresses.Single();
        var page = await new HttpClient().GetStringAsync(address + "/");

        Assert.Contains("Activate StudyApp", page);
        Assert.Contains("_framework/blazor.web.js", page);
        var users = await web.Services.CreateScope().ServiceProvider.GetRequiredService<IUserService>().GetUsersAsync();
        Assert.Equal("Maya", Assert.Single(users).Name);

        await web.Services.GetRequiredService<ActivationService>().StartDemoModeAsync();
        using (var scope = web.Services.CreateScope())
        {
            var demo = (await scope.ServiceProvider.GetRequiredService<IUserService>().GetUsersAsync()).Single();
            await scope.ServiceProvider.GetRequiredService<INoteService>().AddOrUpdateAsync(new Note { UserId = demo.Id, Title = "Scratch" });
        }
        await web.StopAsync();

        using var after = web.Services.CreateScope();
        var demoUser = Assert.Single(await after.ServiceProvider.GetRequiredService<IUserService>().GetUsersAsync());
        Assert.Equal("Welcome to Demo Mode! 🧪", Assert.Single(await after.ServiceProvider.GetRequiredService<INoteService>().GetNotesAsync(demoUser.Id)).Title);
    }
}
