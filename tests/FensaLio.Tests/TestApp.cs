using System.Net;
using System.Net.Sockets;
using FensaLio.Host;
using Xunit;

// The app's state is static (Application.Current, Preferences): one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace FensaLio.Tests;

/// <summary>
/// The app started as the stand-in host starts it, in a temporary data folder, against the
/// download server stand-in on a free loopback port.
/// </summary>
sealed class TestApp
{
    static readonly Lazy<string> SampleServer = new(() => StartServer(AppContext.BaseDirectory));

    public AppHost Host { get; private set; }

    public string DataFolder { get; } = Directory.CreateTempSubdirectory("fensalio-test-").FullName;

    public static TestApp Start(string server = null)
    {
        var app = new TestApp();
        app.Restart(server);
        return app;
    }

    /// <summary>Starts the app again on the same data folder, as a reader reopening it.</summary>
    public void Restart(string server = null)
    {
        Environment.SetEnvironmentVariable("FENSALIO_SERVER", server ?? SampleServer.Value);
        Host = AppHost.Start(DataFolder);
    }

    /// <summary>Serves the sample packs built from the SQL in sqlFolder; returns its address.</summary>
    public static string StartServer(string sqlFolder)
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        var port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        DownloadServer.DownloadServer.Start(port, sqlFolder);
        return $"http://127.0.0.1:{port}";
    }

    /// <summary>A reader who installs the language by tapping its flag, then opens its main menu.</summary>
    public static TestApp WithLanguage(string flag = "fgermany")
    {
        var app = Start();
        app.Host.Tap(flag);
        app.Host.Tap(flag);
        Assert.Equal("Main menu", app.Host.CurrentPage.Title);
        return app;
    }

    public string Screen => Host.Screen();

    /// <summary>On the search page: types the words and taps Search.</summary>
    public void Search(string words)
    {
        Host.Tap("entry", words);
        Host.Tap("Search");
    }

    public T ViewModel<T>() => (T)Host.CurrentPage.BindingContext;
}
