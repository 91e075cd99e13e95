using StudyApp.Domain.Entities;
using StudyApp.SharedUI.Pages;

namespace StudyApp.Tests;

public class PageTests : AppTestContext
{
    [Fact]
    public void Dashboard_greets_the_student_names_the_device_and_links_every_section()
    {
        SignIn("Maya");
        var cut = Render<Home>();
        Assert.Contains("Hello, Maya!", cut.Find("h1").TextContent);
        Assert.Contains("Mobile · Test Phone", cut.Find(".device-line").TextContent);
        Assert.Equal(new[] { "expenses", "notes", "storage", "diary", "projects", "stories", "youtube" },
            cut.FindAll("a").Select(a => a.GetAttribute("href")));
    }

    [Fact]
    public void Notes_are_added_edited_favourited_first_and_deleted()
    {
        SignIn();
        var cut = Render<NotesPage>();

        void Save(string title)
        {
            cut.Find(".modal-content-card input[type=text]").Change(title);
            Click(cut, "Save Note");
        }

        Click(cut, "New Note");
        Save(" ");
        Save("Alpha");
        Click(cut, "New Note");
        Save("Beta");
        Assert.Equal(2, Count<Note>());

        cut.FindAll(".note-card").Single(c => c.TextContent.Contains("Alpha")).QuerySelector(".favorite-toggle")!.Click();
        Assert.Equal(new[] { "Alpha", "Beta" }, cut.FindAll(".note-card h3").Select(h => h.TextContent));

        cut.FindAll(".note-card").Single(c => c.TextContent.Contains("Beta")).QuerySelector("button.btn-outline-primary")!.Click();
        Save("Beta edited");
        Assert.Equal(new[] { "Alpha", "Beta edited" }, cut.FindAll(".note-card h3").Select(h => h.TextContent));

        cut.Find(".note-card button.btn-outline-danger").Click();
        Assert.Equal("Beta edited", cut.Find(".note-card h3").TextContent);
        Assert.Equal(1, Count<Note>());
    }

    [Fact]
    public void Stored_items_are_added_edited_and_deleted()
    {
        SignIn();
        var cut = Render<DataStoragePage>();
        Click(cut, "Store New Item");
        cut.Find(".modal-content-card input").Change("Formulas");
        cut.Find(".modal-content-card textarea").Change("a² + b² = c²");
        Click(cut, "Save Item");

        Click(cut, "Edit");
        cut.Find(".modal-content-card input").Change("Maths formulas");
        Click(cut, "Save Item");
        Assert.Contains("Maths formulas", cut.Find(".storage-card").TextContent);
        Assert.Contains("a² + b² = c²", cut.Find(".storage-card").TextContent);

        Click(cut, "🗑");
        Assert.Empty(cut.FindAll(".storage-card"));
        Assert.Equal(0, Count<DataStorageItem>());
    }

    [Fact]
    public void Diary_entries_are_added_edited_and_deleted_newest_date_first()
    {
        SignIn();
        var cut = Render<DiaryPage>();

        void Save(string date, string title)
        {
            cut.Find(".modal-content-card input[type=date]").Change(date);
            cut.Find(".modal-content-card input[type=text]").Change(title);
            Click(cut, "Save Entry");
        }

        Click(cut, "New Entry");
        Save("2026-01-10", "Winter trip");
        Click(cut, "New Entry");
        Save("2026-03-01", "Spring fair");
        Assert.Equal(new[] { "Spring fair", "Winter trip" }, cut.FindAll(".diary-entry h3").Select(h => h.TextContent));

        cut.FindAll(".diary-entry").Single(e => e.TextContent.Contains("Winter")).QuerySelector("button")!.Click();
        Save("2026-06-01", "Summer trip");
        Assert.Equal(new[] { "Summer trip", "Spring fair" }, cut.FindAll(".diary-entry h3").Select(h => h.TextContent));

        Click(cut, "🗑");
        Assert.Equal("Spring fair", cut.Find(".diary-entry h3").TextContent);
        Assert.Equal(1, Count<DiaryEntry>());
    }
}
