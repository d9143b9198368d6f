/*
 * Builds the XAML page, binds its view model, and hands it the book list control.
 */
using FensaLio.ViewModel;

namespace FensaLio.Pages;

public partial class BookListPage : ContentPage
{
	public BookListPage(BookListViewModel vm)
	{
		InitializeComponent();
        BindingContext = vm;
        // Must follow InitializeComponent, which creates bookCollectionView.
        vm.collectionView=bookCollectionView;
    }
}
