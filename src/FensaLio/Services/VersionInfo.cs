/*
 * Describes one language's data file. VersionManager fills the properties from its downloaded
 * JSON, and Update refreshes the local file size, creation time and counts.
 */
namespace FensaLio.Services;

public class VersionInfo
{
    /* Getter und Setter */
    public string LanguageId { get; set; }
    public long FileSize { get; set; }
    public int Version { get; set; }
    public DateTime Created { get; set; }
    public int ProclamationCount { get; set; }
    public int ThemebookCount { get; set; }

    public void Update(int proclamationCount, int themebookCount)
    {
        // For LanguageId "DE" this reads bddata.de.db3 in the app data folder. Created is set to
        // the current local time, not the file's time.
        string FileNameAndPath = Path.Combine(FileSystem.AppDataDirectory, "bddata." + LanguageId.ToLower() + ".db3");
        FileSize = GetFileSize(FileNameAndPath);
        Created = DateTime.Now;
        ProclamationCount = proclamationCount;
        ThemebookCount = themebookCount;
    }

    public static long GetFileSize(string filename)
    {
        // A missing file throws rather than returning 0. Other failures from FileInfo are rethrown
        // with the file name and the original exception attached.
        if (string.IsNullOrEmpty(filename) || !File.Exists(filename))
        {
            throw new FileNotFoundException("The specified file does not exist.");
        }

        try
        {
            FileInfo fileInfo = new FileInfo(filename);
            return fileInfo.Length;
        }
        catch (Exception ex)
        {
            throw new Exception($"Failed to retrieve file size for '{filename}': {ex.Message}", ex);
        }
    }
}
