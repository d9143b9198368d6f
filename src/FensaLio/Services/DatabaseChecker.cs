/*
 * Finds which language databases are present in app data and makes sure the language preference
 * points at one of them. The local path and the download address both follow the naming pattern
 * bddata.<id>.db3. A database counts as installed as soon as its file exists, and nothing inside
 * it is read. The instance check goes through a private scan of the comma separated language list,
 * while the static helpers each answer for a single language id.
 */
using Microsoft.Maui.Storage;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;

namespace FensaLio.Services;

public class local_InstalledLanguage
{
    public string langId { get; set; }
    public string langName { get; set; }
    public string fileName { get; set; }
}

public class DatabaseChecker
{
    public DatabaseChecker() { }

    public bool CheckConfiguredLanguage()
    {
        string lang = UserPreferences.Language;
        // If no language is configured, change to first installed.
        var installedLanguages = EnumInstalledLanguages();

        if (lang == "XX")
        {
            if (installedLanguages.Count > 0)
            {
                // The id is lower-cased before it is stored, so 'DE' first in the list would
                // become 'de'. The return value reports whether a language is now set.
                UserPreferences.Language = installedLanguages[0].langId.ToLower();
                return true;
            }
            else
            {
                return false;
            }
        }
        else
        {
            if (FileIsValidDatabase(GetFileName(lang)))
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }


    public static string GetFileName(string langId)
    {
        return System.IO.Path.Combine(FileSystem.AppDataDirectory, "bddata." + langId + ".db3");
    }


    public static string GetFileUrl(string langId)
    {
        return Constants.AtDownloadServer("https://dl.textarchive.example/AppData/bddata." + langId + ".db3");
    }

    public static long GetDatabaseSize(string langId)
    {
        try
        {
            // Returns 0 instead of throwing when the file is missing or cannot be read, so an
            // absent database reads as size 0.
            return new FileInfo(DatabaseChecker.GetFileName(langId)).Length;
        }
        catch (FileNotFoundException)
        {
            Console.WriteLine("File not found.");
        }
        catch (IOException)
        {
            Console.WriteLine("An I/O error occurred while accessing the file.");
        }
        return 0;
    }
    
    
    public static string GetDatabaseSizeInMb(string langId)
    {
        // Divides the byte count by 1,048,576 (1024 × 1024) and prints at most one decimal. For
        // example, 3,670,016 bytes gives "3.5 Mb" and a missing file gives "0 Mb".
        return (((double)GetDatabaseSize(langId)) / 1048576).ToString("##0.# 'Mb'");
    }
    
    
    public static bool LanguageInstalled(string langId)
    {
        return FileIsValidDatabase(GetFileName(langId));
    }


    private List<local_InstalledLanguage> EnumInstalledLanguages()
    {
        List<local_InstalledLanguage> result = new List<local_InstalledLanguage>();
        var langs = Constants.AllLanguagesCommaSeparated.Split(',');
        var langCount = langs.Count();

        for (int i = 0; i < langCount; i++)
        {
            string lang = langs[i];
            string fileName = GetFileName(lang);

            if(DatabaseChecker.FileIsValidDatabase(fileName))
            {
                local_InstalledLanguage li = new local_InstalledLanguage();
                li.langId = lang;
                li.fileName = fileName;
                result.Add(li);
            }
        }
        return result;
    }


    public static bool FileIsValidDatabase(string FileName)
    {
        if(File.Exists(FileName))
        {
            return true;
        }
        return false;
    }
}
