/*
 * A page whose bindings resolve against the view model the container injects.
 */
using FensaLio.ViewModel;

namespace FensaLio.Pages;

public partial class ProclamationPage : ContentPage
{
	public ProclamationPage(ProclamationViewModel vm)
	{
		InitializeComponent();
		BindingContext = vm;
	}
}
