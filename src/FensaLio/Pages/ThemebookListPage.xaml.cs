/*
 * Builds the themebook list page, binds it to the injected view model and gives that model the
 * collection view.
 */
using FensaLio.ViewModel;
using CommunityToolkit.Maui.Core.Extensions;

namespace FensaLio.Pages;

public partial class ThemebookListPage : ContentPage
{
    public ThemebookListPage(ThemebookListViewModel vm)
    {
        InitializeComponent();
        BindingContext = vm;
        // This must follow InitializeComponent, which creates bookCollectionView from the XAML;
        // before that call the field is null.
        vm.collectionView = bookCollectionView;
    }
}
