/*
 * Exercises the activation gate through the rendered Routes and the services that AppTestContext
 * supplies. The dialog test drives three refusals and checks that nothing is stored. The demo test
 * follows demo mode into the start screen, banner and menu. Other tests build an ActivationService
 * with no licence server, check the Infrastructure service's input rules and bypass, and check
 * that the demo reset leaves one student and one note.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using StudyApp.Application.Interfaces;
using StudyApp.Domain.Entities;
using StudyApp.Infrastructure.Data;
using StudyApp.SharedUI;
using StudyApp.SharedUI.Services;

namespace StudyApp.Tests;

public class ActivationTests : AppTestContext
{
    [Fact]
    public void Dialog_opens_on_start_and_stays_until_the_licence_server_says_yes()
    {
        var cut = Render<Routes>();
        Assert.Contains("Activate StudyApp", cut.Markup);

        // The helper waits for the alert text because ActivateAsync awaits the licence server
        // before the message is set.
        void Activate(string email, string key, string message)
        {
            cut.Find("input[type=email]").Change(email);
            cut.Find("input[placeholder='Your activation key']").Change(key);
            cut.FindAll("button").Single(b => b.TextContent.Trim() == "Activate").Click();
            cut.WaitForAssertion(() => Assert.Equal(message, cut.Find(".alert-danger").TextContent));
        }

        Activate("not-an-email", "KEY", "Please enter a valid email address.");
        // A lone space is caught by IsNullOrWhiteSpace before any trimming, so the key check
        // refuses it.
        Activate("me@example.com", " ", "Activation Key cannot be empty.");
        // Both checks pass here, so this message comes back from the licence server, and the
        // refusal keeps the dialog open.
        Activate("me@example.com", "STUDY-1234-5678", "This activation key is not valid.");

        Assert.Contains("Activate StudyApp", cut.Markup);
        // ActivateAsync writes to session storage only after the server says yes, so nothing is
        // stored.
        Assert.False(Service<IActivationService>().IsActivatedAsync().Result);
    }

    [Fact]
    public async Task Try_demo_leaves_only_the_demo_student_and_shows_demo_mode()
    {
        // Signing Maya in and then clearing the current student shows the start screen's picker,
        // which lets the test see whether the reset removed her.
        SignIn("Maya");
        Service<ICurrentUserService>().SetCurrentUser(null);
        var cut = Render<Routes>();

        Click(cut, "Try Demo");

        cut.WaitForAssertion(() => Assert.DoesNotContain("Activate StudyApp", cut.Markup));
        Assert.True(Service<ActivationService>().IsDemoMode);
        Assert.Contains("DEMO MODE:", cut.Find(".demo-banner").TextContent);
        Assert.Equal(new[] { "Demo Student" }, cut.FindAll(".login-container h3").Select(h => h.TextContent));
        // Single fails unless the reset left exactly one student, and that student has exactly one
        // note.
        var note = Assert.Single(Service<INoteService>().GetNotesAsync(Service<IUserService>().GetUsersAsync().Result.Single().Id).Result);
        Assert.Equal("Welcome to Demo Mode! 🧪", note.Title);

        Click(cut, "Start Studying");
        Assert.Contains(">DEMO</span>", cut.Markup);
        Assert.Contains("Demo Mode Active", cut.Find(".side-menu-container").TextContent);

        // A second window starting demo mode raises the shared event on its own thread.
        await Task.Run(Service<ActivationService>().StartDemoModeAsync);
        cut.WaitForAssertion(() => Assert.Contains("Demo Mode Active", cut.Find(".side-menu-container").TextContent));
    }

    [Fact]
    public async Task Without_a_licence_server_nothing_activates_and_a_stored_activation_is_dropped()
    {
        var storage = new MemorySessionStorage();
        // An empty configuration leaves LicenseServerUrl null, so AskLicenseServerAsync refuses
        // before sending any request.
        var service = new ActivationService(new HttpClient(), new TestFormFactor(), storage, Service<IServiceScopeFactory>(), new ConfigurationBuilder().Build());

        var result = await service.ActivateAsync("me@example.com", "STUDY-1234-5678");
        Assert.False(result.Success);
        Assert.Contains("No licence server", result.Message);

        await storage.SetAsync("activation", new Activation { Email = "me@example.com", LicenseKey = "OLD", IsActivated = true });
        // The stored activation fails the recheck, so RecheckActivationAsync deletes it and
        // IsActivatedAsync then finds nothing.
        Assert.False(await service.RecheckActivationAsync());
        Assert.False(await service.IsActivatedAsync());
    }

    [Fact]
    public async Task Infrastructure_service_checks_its_input_and_honours_the_web_bypass()
    {
        var db = Service<StudyAppDbContext>();
        var service = new StudyApp.Infrastructure.Services.ActivationService(db);

        Assert.Equal("Please enter a valid email address.", (await service.ActivateAsync("nobody", "KEY")).Message);
        Assert.Equal("Activation Key cannot be empty.", (await service.ActivateAsync("me@example.com", "")).Message);
        Assert.False((await service.ActivateAsync("me@example.com", "short")).Success);
        Assert.False(await service.IsActivatedAsync());

        // Only the bypass flag differs from the service above, on the same database where
        // activation failed.
        Assert.True(await new StudyApp.Infrastructure.Services.ActivationService(db, isWebBypass: true).IsActivatedAsync());
    }

    [Fact]
    public async Task Demo_reset_empties_every_table_and_leaves_the_demo_student_and_note()
    {
        var user = SignIn("Maya");
        AddOneRowEverywhere(user.Id);

        await Service<IDemoResetService>().ResetDemoDataAsync();

        // Counts are never negative, so a sum of zero means each of these seven tables is empty.
        Assert.Equal(0, Count<IncomeExpense>() + Count<ExpenseCategory>() + Count<DataStorageItem>() + Count<DiaryEntry>() + Count<ProjectItem>() + Count<Story>() + Count<YouTubeVideo>());
        var demo = Assert.Single(await Service<IUserService>().GetUsersAsync());
        Assert.Equal("Demo Student", demo.Name);
        Assert.Equal(demo.Id, Assert.Single(await Service<INoteService>().GetNotesAsync(demo.Id)).UserId);
        // The demo note is the only note left, so Maya's notes are gone as well.
        Assert.Equal(1, Count<Note>());
    }
}
