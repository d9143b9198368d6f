using FensaLio.Repositories;
using FensaLio.Services;
using FensaLio.ViewModel;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace FensaLio.Tests;

/// <summary>Installing and updating a language from the download server.</summary>
public class InstallTests
{
    static readonly string NL = Environment.NewLine;

    static int InstalledVersion(TestApp app, string langId)
    {
        int version = 0;
        // The lookup runs inside the host's Run, using the app's own service container, so the
        // test sees exactly what the app stored.
        app.Host.Run(async () => version = (await app.Host.MauiApp.Services.GetRequiredService<InstalledLanguageRepository>()
            .FetchInstalledLanguageByLangIdAsync(langId)).VersionInstalled);
        return version;
    }

    [Fact]
    public void TappingALanguageDownloadsItAndMakesItActive()
    {
        var app = TestApp.Start();

        app.Host.Tap("fgermany");

        Assert.Contains($"[fgermany.png]{NL}[icons8_ok_100.png]{NL}Deutsch", app.Screen);
        Assert.Equal(1.0, app.ViewModel<MainViewModel>().DownloadInfo.DownloadProgress);
        Assert.Equal("de", UserPreferences.Language);
        Assert.True(File.Exists(Path.Combine(app.DataFolder, "bddata.de.db3")));
        Assert.Equal(1, InstalledVersion(app, "de"));
        Assert.Empty(app.Host.Errors);
    }

    /// <summary>
    /// This is built lazily once and shared by both update tests. It copies the schema and the de
    /// pack's SQL into a temp folder, raising user_version from 1 to 2 so that server offers a
    /// newer de.
    /// </summary>
    static readonly Lazy<string> ServerOfferingVersion2 = new(() =>
    {
        var folder = Directory.CreateTempSubdirectory("fensalio-sql-").FullName;
        File.Copy(Path.Combine(AppContext.BaseDirectory, "schema.sql"), Path.Combine(folder, "schema.sql"));
        var sql = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "bddata.de.sql"));
        File.WriteAllText(Path.Combine(folder, "bddata.de.sql"), sql.Replace("PRAGMA user_version = 1;", "PRAGMA user_version = 2;"));
        return TestApp.StartServer(folder);
    });

    /// <summary>Version 1 of de installed, then the app reopened while the server offers version 2.</summary>
    static TestApp ReopenedWhileVersion2IsOffered(bool updateNoticesOff)
    {
        var app = TestApp.Start();
        app.Host.Tap("fgermany");
        // The preference is set before Restart, so the reopened app sees it when it compares
        // versions with the server.
        UserPreferences.UpdateNotificationOff = updateNoticesOff;
        app.Restart(ServerOfferingVersion2.Value);
        return app;
    }

    [Fact]
    public void AHigherVersionOnTheServerIsMarkedAndTheUpdateDownloads()
    {
        var app = ReopenedWhileVersion2IsOffered(updateNoticesOff: false);
        Assert.Contains($"[icons8_update_100.png]{NL}Deutsch", app.Screen);

        app.Host.Tap("fgermany");
        // With notices on, tapping the outdated flag raises an Update alert. Answering yes
        // installs version 2 and opens the main menu.
        Assert.Equal("Update", app.Host.Alert.Title);
        app.Host.Answer(true);

        Assert.Equal(2, InstalledVersion(app, "de"));
        Assert.Equal("Main menu", app.Host.CurrentPage.Title);
    }

    [Fact]
    public void WithUpdateNoticesOffTheUpdateIsNotOffered()
    {
        var app = ReopenedWhileVersion2IsOffered(updateNoticesOff: true);

        app.Host.Tap("fgermany");

        Assert.Null(app.Host.Alert);
        Assert.Equal(1, InstalledVersion(app, "de"));
        Assert.Equal("Main menu", app.Host.CurrentPage.Title);
    }

    [Fact]
    public void AFailedDownloadShowsTheErrorAndKeepsTheActiveLanguage()
    {
        var app = TestApp.Start();
        app.Host.Tap("fgermany");

        // The sample server has no nl pack. The tap raises an Error alert, de stays the active
        // language, no nl database is left behind, and de still opens its menu.
        app.Host.Tap("fnetherlands");
        Assert.Equal("Error", app.Host.Alert.Title);
        Assert.Equal("The language pack was not found on the server.", app.Host.Alert.Message);
        app.Host.Answer(true);

        Assert.Equal("de", UserPreferences.Language);
        Assert.False(File.Exists(Path.Combine(app.DataFolder, "bddata.nl.db3")));
        app.Host.Tap("fgermany");
        Assert.Equal("Main menu", app.Host.CurrentPage.Title);
    }
}
