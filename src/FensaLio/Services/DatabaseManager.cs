/*
 * Holds the SQLite connection for the language chosen in the preferences, opening it only on first
 * use. Startup fixes the language id, its definition and the file path, and throws at once if that
 * database file is absent. Connection then opens the file on demand. SwitchLanguageAsync closes
 * the old connection before calling Startup again, so the next read opens the new language's file.
 */
using SQLite;
using System;
using System.IO;
using Microsoft.Maui.Controls.PlatformConfiguration;
using Microsoft.Maui.Storage;
using Path = System.IO.Path;
using static SQLite.SQLite3;
using System.Threading.Tasks;

namespace FensaLio.Services;


public class DatabaseManager
{
    public string LangId;
    public lorbetro.lib.TLangDef LangDef;
    private string FileNameAndPath;
    private SQLiteAsyncConnection _conn;

    public SQLiteAsyncConnection Connection
    {
        get
        {
            if(_conn == null)
            {
                if (DatabaseChecker.FileIsValidDatabase(DatabaseChecker.GetFileName(LangId)))
                {
                    _conn = new SQLiteAsyncConnection(FileNameAndPath, true);
                }
                else
                {
                    // Nothing is cached when the file is missing, so a later read tries again once
                    // the file exists.
                    return null;
                }
            }
            return _conn;
        }
    }


    public async Task ShutdownAsync()
    {
        if(_conn != null)
        {
            await _conn.CloseAsync();
            _conn = null;
        }
    }


    public async Task SwitchLanguageAsync()
    {
        string newLangId = UserPreferences.Language;

        if (LangId == newLangId) { return; }

        await ShutdownAsync();
        Startup();
    }


    public DatabaseManager()
    {
        Startup();
    }


    public void Startup()
    {
        LangId = UserPreferences.Language;
        if (LangId != "XX")
        {
            LangDef = lorbetro.lib.TLangDefContainer.GetLanguageByIdentifier(LangId);
            FileNameAndPath = Path.Combine(FileSystem.AppDataDirectory, "bddata." + LangId + ".db3");
            if (!Path.Exists(FileNameAndPath))
            {
                throw new Exception("Database file not present for language '" + LangId + "'.");
            }
        }
    }
}
