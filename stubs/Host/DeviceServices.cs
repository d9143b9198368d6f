// Part of the stand-in host: the device services that Essentials leaves unimplemented on plain
// net10.0, as a platform would provide them.
using System.Globalization;
using System.Text.Json;
using Microsoft.Maui.Networking;
using Microsoft.Maui.Storage;

namespace FensaLio.Host;

/// <summary>Preferences kept as a JSON file in the data folder.</summary>
sealed class FilePreferences : IPreferences
{
    readonly string file;
    readonly Dictionary<string, string> values;

    public FilePreferences(string dataFolder)
    {
        file = Path.Combine(dataFolder, "preferences.json");
        values = File.Exists(file)
            ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file)) ?? new()
            : new();
    }

    static string Key(string key, string? sharedName) => string.IsNullOrEmpty(sharedName) ? key : sharedName + "/" + key;

    public bool ContainsKey(string key, string? sharedName = null) => values.ContainsKey(Key(key, sharedName));

    public void Remove(string key, string? sharedName = null)
    {
        values.Remove(Key(key, sharedName));
        Save();
    }

    public void Clear(string? sharedName = null)
    {
        values.Clear();
        Save();
    }

    public void Set<T>(string key, T value, string? sharedName = null)
    {
        values[Key(key, sharedName)] = Convert.ToString(value, CultureInfo.InvariantCulture) ?? string.Empty;
        Save();
    }

    public T Get<T>(string key, T defaultValue, string? sharedName = null) =>
        values.TryGetValue(Key(key, sharedName), out var text)
            ? (T)Convert.ChangeType(text, typeof(T), CultureInfo.InvariantCulture)
            : defaultValue;

    void Save() => File.WriteAllText(file, JsonSerializer.Serialize(values));
}

/// <summary>The data folder as the app's data, and the files beside the app as its package files.</summary>
sealed class HostFileSystem(string dataFolder) : IFileSystem
{
    public string AppDataDirectory => dataFolder;

    public string CacheDirectory => Directory.CreateDirectory(Path.Combine(dataFolder, "cache")).FullName;

    public Task<Stream> OpenAppPackageFileAsync(string filename) =>
        Task.FromResult<Stream>(File.OpenRead(Path.Combine(AppContext.BaseDirectory, filename)));

    public Task<bool> AppPackageFileExistsAsync(string filename) =>
        Task.FromResult(File.Exists(Path.Combine(AppContext.BaseDirectory, filename)));
}

/// <summary>A machine that is online.</summary>
sealed class HostConnectivity : IConnectivity
{
    public IEnumerable<ConnectionProfile> ConnectionProfiles => [ConnectionProfile.Ethernet];

    public NetworkAccess NetworkAccess => NetworkAccess.Internet;

    public event EventHandler<ConnectivityChangedEventArgs>? ConnectivityChanged { add { } remove { } }
}

/// <summary>The sizes behind FontSize="Medium" and the other named sizes.</summary>
sealed class HostFontNamedSizes : Microsoft.Maui.Controls.Internals.IFontNamedSizeService
{
    public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => size switch
    {
        NamedSize.Micro => 10,
        NamedSize.Small or NamedSize.Caption => 12,
        NamedSize.Medium or NamedSize.Body => 16,
        NamedSize.Subtitle => 18,
        NamedSize.Large or NamedSize.Title => 22,
        NamedSize.Header => 26,
        _ => 14,
    };
}
