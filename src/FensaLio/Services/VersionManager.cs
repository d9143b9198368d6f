/*
 * Keeps per-language VersionInfo records downloaded from a JSON file that maps language ids to
 * entries. LoadVersionInfo fetches at most once per instance, and only while online.
 * CheckForUpdate loads first, then compares the installed number with the remote one.
 */
using System.Text.Json;

namespace FensaLio.Services;

public static class DictionaryExtensions
{
    /// <summary>
    /// Later entries overwrite existing keys instead of throwing, unlike Dictionary.Add.
    /// </summary>
    public static void AddRange<TKey, TValue>(this Dictionary<TKey, TValue> dictionary, Dictionary<TKey, TValue> range)
    {
        foreach (var kvp in range)
        {
            dictionary[kvp.Key] = kvp.Value;
        }
    }
}

public class VersionManager
{
    /* Fields */
    private Dictionary<string, VersionInfo> versionDictionary;
    private bool alreadyLoaded;

    /* Konstruktor */
    public VersionManager()
    {
        versionDictionary = new Dictionary<string, VersionInfo>();
    }

    /* Public Methods */
    public VersionInfo GetVersionInfo(string key)
    {
        // Returns null for unknown keys, including before anything has been loaded.
        if (versionDictionary.TryGetValue(key, out VersionInfo? value))
        {
            return value;
        }
        else
        {
            return null;
        }
    }

    public async Task<bool> CheckForUpdate(string langId, int VersionNumber)
    {
        await LoadVersionInfo();
        VersionInfo versionInfo = this.GetVersionInfo(langId);
        if (versionInfo is null)
        {
            return false;
        }
        else
        {
            // Any difference counts as an update, newer or older. An unknown language or a failed
            // load gives false.
            return VersionNumber != versionInfo.Version;
        }
    }

    public async Task LoadVersionInfo()
    {
        if (Connectivity.Current.NetworkAccess == NetworkAccess.Internet && !alreadyLoaded)
        {
            await LoadFromUriAsync(Constants.AtDownloadServer("https://dl.readerapp.example/AppData/version.json"));
            // Set even when LoadFromUriAsync caught an error, so a failed download isn't retried
            // on this instance. While offline the flag stays false, and a later call tries again.
            alreadyLoaded = true;
        }
    }


    public async Task LoadFromUriAsync(string uri)
    {
        using (var httpClient = new HttpClient())
        {
            try
            {
                string json = await httpClient.GetStringAsync(uri);
                // Cleared only after the download succeeds. If deserializing then fails, the
                // dictionary stays empty.
                versionDictionary.Clear();
                var jsonData = JsonSerializer.Deserialize<Dictionary<string, VersionInfo>>(json);
                versionDictionary.AddRange(jsonData);
            }
            catch (Exception ex) 
            {
                // Every error, not just a missing file, ends here and is only written to the
                // console.
                Console.WriteLine("404 file not found. Creating a new Dictionary");
                Console.WriteLine(ex.Message);
            }
        }
    }
}
