/*
 * Stand-in for the BlazorWebView's page: StudyApp.Maui's HostPage with each RootComponent rendered
 * at its selector as an interactive Blazor Server component, and blazor.web.js in place of
 * blazor.webview.js.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.WebView.Maui;

namespace StudyApp.Maui;

public sealed class HostPage : ComponentBase
{
    internal static BlazorWebView View { get; set; } = null!;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        var html = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, View.HostPage))
            .Replace("blazor.webview.js\" autostart=\"false\"", "blazor.web.js\"");
        var position = 0;
        foreach (var root in View.RootComponents)
        {
            // "#app" is the element whose id is app: the component takes that element's content.
            var idAt = html.IndexOf($"id=\"{root.Selector.TrimStart('#')}\"", position, StringComparison.Ordinal);
            var contentStart = html.IndexOf('>', idAt) + 1;
            builder.AddMarkupContent(0, html[position..contentStart]);
            builder.OpenComponent(1, root.ComponentType);
            builder.AddComponentRenderMode(RenderMode.InteractiveServer);
            builder.CloseComponent();
            position = html.IndexOf("</", contentStart, StringComparison.Ordinal);
        }
        builder.AddMarkupContent(2, html[position..]);
    }
}
