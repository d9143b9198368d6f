/*
 * Loads the app's XAML, then shows AppShell as the main page.
 */
using FensaLio.Services;

namespace FensaLio
{
    public partial class App : Application
    {
        public App()
        {
            InitializeComponent();

            MainPage = new AppShell();
        }
    }
}
