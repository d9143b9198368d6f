/*
 * Builds the XAML-defined page and binds its controls to the view model passed in.
 */
using Microsoft.Maui.Controls;

using FensaLio.ViewModel;

namespace FensaLio.Pages;

public partial class ThemebookProclamationPage : ContentPage
{
	public ThemebookProclamationPage(ThemebookProclamationViewModel vm)
	{
		InitializeComponent();
		BindingContext = vm;
	}
}
