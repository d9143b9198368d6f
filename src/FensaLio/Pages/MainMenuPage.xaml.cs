/*
 * Builds the page's XAML layout, then binds it to the view model passed in.
 */
using FensaLio.ViewModel;

namespace FensaLio.Pages;

public partial class MainMenuPage : ContentPage
{
	public MainMenuPage(MainMenuViewModel vm)
	{
		InitializeComponent();
		BindingContext = vm;
	}
}
