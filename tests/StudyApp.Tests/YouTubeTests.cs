using StudyApp.Application.Helpers;
using StudyApp.Domain.Entities;
using StudyApp.SharedUI.Pages;

namespace StudyApp.Tests;

public class YouTubeTests : AppTestContext
{
    [Fact]
    public void Videos_are_added_shown_filtered_played_and_deleted()
    {
        SignIn();
        var cut = Render<YouTubeVideosPage>();

        void Add(string url, string title, string category)
        {
            Click(cut, "Save YouTube Link");
            cut.Find("input[placeholder^='https://www.youtube.com']").Change(url);
            cut.Find("input[placeholder^='Title']").Change(title);
            cut.Find(".modal-content-card select").Change(category);
            Click(cut, "Save Video Link");
        }

        Add("", "No link", "Math");
        Click(cut, "Cancel");
        Add("https://www.youtube.com/watch?v=libKVRa074Q&t=30", "Intro to C#", "Coding");
        Add("https://youtu.be/dQw4w9WgXcQ", "Fractions", "Math");

        var thumbnails = cut.FindAll("img").Select(i => i.GetAttribute("src")).ToList();
        Assert.Equal(2, Count<YouTubeVideo>());
        Assert.Contains("https://img.youtube.com/vi/libKVRa074Q/hqdefault.jpg", thumbnails);
        Assert.Contains("https://img.youtube.com/vi/dQw4w9WgXcQ/hqdefault.jpg", thumbnails);

        Click(cut, "Math 📐");
        Assert.Contains("Fractions", Assert.Single(cut.FindAll("h4")).TextContent);

        Click(cut, "Watch Now");
        Assert.Equal("https://www.youtube.com/embed/dQw4w9WgXcQ", cut.Find("iframe").GetAttribute("src"));
        cut.Find(".modal-content-card button").Click();

        Click(cut, "🗑");
        Assert.Contains("No YouTube videos saved yet", cut.Markup);
        Assert.Equal(1, Count<YouTubeVideo>());
    }

    [Theory]
    [InlineData("https://www.youtube.com/watch?v=libKVRa074Q", "libKVRa074Q")]
    [InlineData("https://youtube.com/watch?feature=share&v=libKVRa074Q", "libKVRa074Q")]
    [InlineData("https://youtu.be/libKVRa074Q?si=abc", "libKVRa074Q")]
    [InlineData("https://www.youtube.com/embed/libKVRa074Q", "libKVRa074Q")]
    [InlineData("https://www.youtube.com/shorts/libKVRa074Q", "libKVRa074Q")]
    [InlineData("https://example.com/video/123", "")]
    [InlineData("", "")]
    public void The_video_id_is_taken_from_every_link_form(string url, string id)
    {
        Assert.Equal(id, YouTubeHelper.ExtractYouTubeId(url));
    }
}
