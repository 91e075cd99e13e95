/*
 * Page whose markup hosts the web view that shows the shared Routes component.
 */
namespace StudyApp.Maui;
using StudyApp.SharedUI;

public partial class MainPage : Microsoft.Maui.Controls.ContentPage
{
	public MainPage()
	{
		InitializeComponent();
	}
}
