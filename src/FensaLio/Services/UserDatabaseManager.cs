/*
 * Holds one lazily opened SQLite connection to userdata.db3 in the app data folder. ShutdownAsync
 * closes it and clears the field, so the next Connection access opens a fresh one.
 */
using SQLite;

namespace FensaLio.Services;

public class UserDatabaseManager
{
    /* Fields */
    private string FileNameAndPath;

    private SQLiteAsyncConnection? _conn;

    /* Getter und Setter */
    public SQLiteAsyncConnection Connection
    {
        get
        {
            if (_conn is null)
            {
                _conn = new SQLiteAsyncConnection(FileNameAndPath, true);
            }
            return _conn;
        }
    }

    /* Public Methods */
    public UserDatabaseManager()
    {
        FileNameAndPath = Path.Combine(FileSystem.AppDataDirectory, "userdata.db3");
    }

    public async Task ShutdownAsync()
    {
        if (_conn is not null)
        {
            await _conn.CloseAsync();
            _conn = null;
        }
    }
}
