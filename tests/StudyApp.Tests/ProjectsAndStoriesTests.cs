using StudyApp.Domain.Entities;
using StudyApp.SharedUI.Pages;

namespace StudyApp.Tests;

public class ProjectsAndStoriesTests : AppTestContext
{
    [Fact]
    public void A_project_is_created_edited_twice_and_deleted()
    {
        SignIn();
        var cut = Render<ProjectsPage>();
        Click(cut, "Create New Project");
        cut.Find("input[type=text]").Change("Solar System Model");
        Click(cut, "Save Project");

        Click(cut, "Edit");
        cut.Find("input[type=text]").Change("Solar System Model v2");
        Click(cut, "Save Project");
        Click(cut, "Edit");
        cut.Find("input[type=number]").Change("12.50");
        Click(cut, "Save Project");

        var card = cut.Find(".study-card").TextContent;
        Assert.Contains("Solar System Model v2", card);
        Assert.Contains("₹12.50", card);
        Assert.Equal(1, Count<ProjectItem>());

        Click(cut, "Delete");
        Assert.Contains("No projects found", cut.Markup);
        Assert.Equal(0, Count<ProjectItem>());
    }

    [Fact]
    public void A_story_is_published_read_and_deleted_but_not_without_a_title()
    {
        SignIn("Maya");
        var cut = Render<StoriesPage>();
        Click(cut, "Write New Story");
        cut.Find("textarea").Change("Once upon a time the moon went missing.");
        Click(cut, "Publish Story");
        Assert.Equal(0, Count<Story>());

        cut.Find("input[placeholder='Title of your story...']").Change("The Lost Moon");
        Click(cut, "Publish Story");
        Assert.Contains("By Maya", cut.Find(".study-card").TextContent);

        Click(cut, "Read Story");
        Assert.Contains("the moon went missing", cut.Find(".modal-content-card").TextContent);
        Click(cut, "Close Reader");

        Click(cut, "🗑");
        Assert.Contains("No stories created yet", cut.Markup);
        Assert.Equal(0, Count<Story>());
    }
}
