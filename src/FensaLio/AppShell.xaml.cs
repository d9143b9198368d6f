/*
 * Builds the shell from its XAML, then registers nine page types as Shell routes so that each page
 * can be pushed by navigating to its route string.
 */
using FensaLio.Pages;

namespace FensaLio
{
    public partial class AppShell : Shell
    {
        public AppShell()
        {
            InitializeComponent();

            // Each route string comes from nameof, so it equals the page's class name and changes
            // whenever that class is renamed; navigation strings must follow.
            Routing.RegisterRoute(nameof(ProclamationPage), typeof(ProclamationPage));
            Routing.RegisterRoute(nameof(BookListPage), typeof(BookListPage));
            Routing.RegisterRoute(nameof(MainMenuPage), typeof(MainMenuPage));
            Routing.RegisterRoute(nameof(ProfilePage), typeof(ProfilePage));
            Routing.RegisterRoute(nameof(ThemebookPage), typeof(ThemebookPage));
            Routing.RegisterRoute(nameof(ThemebookListPage), typeof(ThemebookListPage));
            Routing.RegisterRoute(nameof(ThemebookProclamationPage), typeof(ThemebookProclamationPage));
            Routing.RegisterRoute(nameof(SearchPage), typeof(SearchPage));
            Routing.RegisterRoute(nameof(SearchProclamationPage), typeof(SearchProclamationPage));
        }
    }
}
