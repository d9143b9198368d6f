/*
 * Wires the injected view model to the page's XAML collection view and bindings.
 */
using FensaLio.ViewModel;

namespace FensaLio.Pages;

public partial class ThemebookPage : ContentPage
{
	public ThemebookPage(ThemebookViewModel vm)
	{
		InitializeComponent();
		// Must follow InitializeComponent, which creates the collectionView field.
		vm.collectionView = collectionView;
		BindingContext = vm;
	}
}
