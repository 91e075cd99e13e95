/*
 * Stand-in for what MAUI's XAML compiler writes from App.xaml and MainPage.xaml.
 */
using Microsoft.AspNetCore.Components.WebView.Maui;

namespace StudyApp.Maui;

public partial class App
{
    /// <summary>App.xaml declares only an empty resource dictionary.</summary>
    private void InitializeComponent()
    {
    }
}

public partial class MainPage
{
    private BlazorWebView blazorWebView = null!;

    private void InitializeComponent()
    {
        blazorWebView = new BlazorWebView { HostPage = "wwwroot/index.html" };
        blazorWebView.RootComponents.Add(new RootComponent { Selector = "#app", ComponentType = typeof(StudyApp.SharedUI.Routes) });
        Content = blazorWebView;
    }
}
