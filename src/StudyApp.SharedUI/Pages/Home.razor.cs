/*
 * The dashboard: greets the current student, names the device and links to every section.
 */
using Microsoft.AspNetCore.Components;
using StudyApp.Application.Interfaces;

namespace StudyApp.SharedUI.Pages;

[Route("/")]
public partial class Home
{
    /// <summary>
    /// The hrefs are relative, with no leading slash, so they resolve against the app's base
    /// address to routes such as "/notes", "/storage", "/diary" and "/youtube".
    /// </summary>
    private static readonly (string Href, string Icon, string Label)[] Sections =
    {
        ("expenses", "💰", "Income & Expenses"),
        ("notes", "📝", "Notes"),
        ("storage", "📁", "Data Storage"),
        ("diary", "📔", "Diary"),
        ("projects", "🚀", "Projects"),
        ("stories", "📖", "Stories"),
        ("youtube", "▶️", "YouTube Videos")
    };

    [Inject] private ICurrentUserService CurrentUserService { get; set; } = null!;
    /// <summary>
    /// Supplies the device name that the dashboard shows.
    /// </summary>
    [Inject] private IFormFactor FormFactor { get; set; } = null!;
}
