/*
 * Builds the search page from its XAML, then binds it to the injected view model.
 */
using Microsoft.Maui.Controls;
using FensaLio.Services;
using FensaLio.ViewModel;

namespace FensaLio.Pages;

public partial class SearchProclamationPage : ContentPage
{
    public SearchProclamationPage(SearchProclamationViewModel vm)
    {
        InitializeComponent();
        // XAML bindings then resolve against this view model.
        BindingContext = vm;
    }
}
