/*
 * Configures the dependency-injection container and returns the built MauiApp. App is the
 * application type, and localized strings come from the AppResources resource manager. The three
 * managers are singletons shared by everything that asks for them. The repositories, cache,
 * search, pages and view models are transient. A page such as ProclamationPage, asked of the
 * container, therefore gets a fresh instance of the view model its constructor takes.
 */
using FensaLio.Pages;
using FensaLio.Repositories;
using FensaLio.Resources.Languages;
using FensaLio.Services;
using FensaLio.ViewModel;
using LocalizationResourceManager.Maui;

namespace FensaLio
{
    public static class MauiProgram
    {
        public static MauiApp CreateMauiApp()
        {
            var builder = MauiApp.CreateBuilder();
            builder
                .UseMauiApp<App>()
                .UseLocalizationResourceManager(AppResources.ResourceManager);

            // One database manager for the whole app: SwitchLanguageAsync changes it under every
            // repository.
            builder.Services.AddSingleton<DatabaseManager>();
            // Singletons: one UserDatabaseManager and one VersionManager last for the app's
            // lifetime, so any state they hold is seen by every repository or page that receives
            // them.
            builder.Services.AddSingleton<UserDatabaseManager>();
            builder.Services.AddSingleton<VersionManager>();

            // Transient: the container builds a new instance on each request, so two separately
            // resolved view models never share a repository object.
            builder.Services.AddTransient<BookRepository>();
            builder.Services.AddTransient<InstalledLanguageRepository>();
            builder.Services.AddTransient<ProclamationRepository>();
            builder.Services.AddTransient<ReadingPositionRepository>();
            builder.Services.AddTransient<SavedSearchRepository>();
            builder.Services.AddTransient<SearchWordRepository>();
            builder.Services.AddTransient<StopWordRepository>();
            builder.Services.AddTransient<ThemeBookRepository>();
            builder.Services.AddTransient<TranslatorRepository>();
            // EntityCache is transient as well, so each consumer gets its own cache instead of an
            // app-wide one.
            builder.Services.AddTransient<EntityCache>();
            builder.Services.AddTransient<Search>();

            // Pages and view models are made anew for each navigation, since their constructors
            // read the active language.
            builder.Services.AddTransient<MainPage>();
            builder.Services.AddTransient<MainViewModel>();
            builder.Services.AddTransient<MainMenuPage>();
            builder.Services.AddTransient<MainMenuViewModel>();
            builder.Services.AddTransient<BookListPage>();
            builder.Services.AddTransient<BookListViewModel>();
            builder.Services.AddTransient<ProclamationPage>();
            builder.Services.AddTransient<ProclamationViewModel>();
            builder.Services.AddTransient<ThemebookListPage>();
            builder.Services.AddTransient<ThemebookListViewModel>();
            builder.Services.AddTransient<ThemebookPage>();
            builder.Services.AddTransient<ThemebookViewModel>();
            builder.Services.AddTransient<ThemebookProclamationPage>();
            builder.Services.AddTransient<ThemebookProclamationViewModel>();
            builder.Services.AddTransient<SearchPage>();
            builder.Services.AddTransient<SearchViewModel>();
            builder.Services.AddTransient<SearchProclamationPage>();
            builder.Services.AddTransient<SearchProclamationViewModel>();
            builder.Services.AddTransient<ProfilePage>();
            builder.Services.AddTransient<ProfileViewModel>();

            // All registrations must be made before Build; the service collection is read-only
            // afterwards.
            return builder.Build();
        }
    }
}
