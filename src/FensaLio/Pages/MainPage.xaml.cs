/*
 * Builds the main page from its XAML and binds it to the supplied view model.
 */
using FensaLio.ViewModel;

namespace FensaLio.Pages;

public partial class MainPage : ContentPage
{
	public MainPage(MainViewModel vm)
	{
		InitializeComponent();
		this.BindingContext = vm;

	}


}
