using Microsoft.AspNetCore.Components;
using StudyApp.Application.Interfaces;
using StudyApp.Domain.Entities;
using StudyApp.SharedUI;

namespace StudyApp.Tests;

public class StudentTests : AppTestContext
{
    private string? CurrentName => Service<ICurrentUserService>().CurrentUser?.Name;

    [Fact]
    public void Students_are_created_picked_and_deleted_with_every_record_they_own()
    {
        var leo = SignIn("Leo");
        AddOneRowEverywhere(leo.Id);
        Service<ICurrentUserService>().SetCurrentUser(null);
        var cut = Render<Routes>();

        cut.FindAll(".login-container .study-card").Single(c => c.TextContent.Contains("Add New Student")).Click();
        Click(cut, "Create & Login");
        Assert.Single(Service<IUserService>().GetUsersAsync().Result);
        cut.Find("input[placeholder='e.g. Leo, Maya, Lucas']").Change("Maya");
        Click(cut, "Create & Login");
        Assert.Equal("Maya", CurrentName);
        AddOneRowEverywhere(Service<ICurrentUserService>().CurrentUser!.Id);

        Click(cut, "Switch Student");
        var mayaCard = cut.FindAll(".login-container .study-card").Single(c => c.TextContent.Contains("Maya"));
        mayaCard.QuerySelector("button[title='Delete Student Profile']")!.Click();
        Click(cut, "Cancel");
        Assert.Equal(2, Service<IUserService>().GetUsersAsync().Result.Count);
        cut.FindAll(".login-container .study-card").Single(c => c.TextContent.Contains("Maya"))
            .QuerySelector("button[title='Delete Student Profile']")!.Click();
        Click(cut, "Yes, Delete All Data");

        Assert.Equal("Leo", Assert.Single(Service<IUserService>().GetUsersAsync().Result).Name);
        // Only Leo's row in each table, and his ten categories, are left.
        Assert.Equal(7, Count<IncomeExpense>() + Count<Note>() + Count<DataStorageItem>() + Count<DiaryEntry>() + Count<ProjectItem>() + Count<Story>() + Count<YouTubeVideo>());
        Assert.Equal(10, Count<ExpenseCategory>());

        Click(cut, "Start Studying");
        Assert.Equal("Leo", CurrentName);
    }

    [Fact]
    public void Header_selector_and_menu_switch_student_and_the_menu_toggles_on_mobile()
    {
        var leo = SignIn("Leo");
        Service<INoteService>().AddOrUpdateAsync(new Note { UserId = leo.Id, Title = "Leo's note" }).Wait();
        SignIn("Maya");
        Service<NavigationManager>().NavigateTo("notes");
        var cut = Render<Routes>();
        Assert.Empty(cut.FindAll(".note-card"));

        cut.Find(".user-selector > button").Click();
        cut.FindAll(".user-selector-menu button").Single(b => b.TextContent.Contains("Leo")).Click();
        Assert.Equal("Leo", CurrentName);
        cut.WaitForAssertion(() => Assert.Contains("Leo's note", cut.Find(".note-card").TextContent));

        cut.Find(".btn-hamburger").Click();
        Assert.Contains("sidebar-mobile-open", cut.Find("aside").ClassName);
        cut.Find(".sidebar-backdrop").Click();
        Assert.DoesNotContain("sidebar-mobile-open", cut.Find("aside").ClassName);

        Click(cut, "Switch Student");
        Assert.Null(CurrentName);
        Assert.Equal(2, cut.FindAll(".login-container h3").Count);
    }
}
