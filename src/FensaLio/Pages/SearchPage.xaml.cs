using FensaLio.ViewModel;
using CommunityToolkit.Maui;
using LocalizationResourceManager.Maui;
using Microsoft.Maui.Layouts;

namespace FensaLio.Pages
{
    public partial class SearchPage : ContentPage
    {
        public SearchPage(SearchViewModel vm)
        {
            // Builds the page's XAML-declared controls before the binding context is set.
            InitializeComponent();
            // The page's XAML bindings resolve against the supplied view model.
            BindingContext = vm;
        }
    }
}
