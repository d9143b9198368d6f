// Stand-in for the app's download server, which these machines cannot reach. On start it builds
// each sample language pack bddata.<lang>.db3 from the readable SQL in its folder (the tables
// in schema.sql, the rows in bddata.<lang>.sql), and serves /AppData/bddata.<lang>.db3 and
// /AppData/version.json on 127.0.0.1.
using System.Net;
using System.Text.Json;
using SQLite;

namespace FensaLio.DownloadServer;

public sealed class DownloadServer : IDisposable
{
    readonly HttpListener listener = new();
    readonly string packFolder = Directory.CreateTempSubdirectory("fensalio-packs-").FullName;
    readonly Dictionary<string, object> versions = new();

    DownloadServer(int port, string sqlFolder)
    {
        var schema = File.ReadAllText(Path.Combine(sqlFolder, "schema.sql"));
        foreach (var sqlFile in Directory.GetFiles(sqlFolder, "bddata.*.sql"))
        {
            var langId = Path.GetFileNameWithoutExtension(sqlFile).Split('.')[1].ToLowerInvariant();
            versions[langId] = BuildPack(langId, schema + File.ReadAllText(sqlFile));
        }
        listener.Prefixes.Add($"http://127.0.0.1:{port}/");
        listener.Start();
        _ = Task.Run(Serve);
    }

    public static DownloadServer Start(int port, string sqlFolder) => new(port, sqlFolder);

    /// <summary>Builds the pack and reads its version.json entry back from the built file.</summary>
    object BuildPack(string langId, string sql)
    {
        var file = Path.Combine(packFolder, $"bddata.{langId}.db3");
        int version, proclamationCount, themebookCount;
        using (var db = new SQLiteConnection(file))
        {
            if (SQLitePCL.raw.sqlite3_exec(db.Handle, sql) != SQLitePCL.raw.SQLITE_OK)
            {
                throw new InvalidOperationException($"bddata.{langId}.sql: {SQLitePCL.raw.sqlite3_errmsg(db.Handle).utf8_to_string()}");
            }
            version = db.ExecuteScalar<int>("PRAGMA user_version");
            proclamationCount = db.ExecuteScalar<int>("SELECT COUNT(*) FROM proclamations");
            themebookCount = db.ExecuteScalar<int>("SELECT COUNT(*) FROM themebooks");
        }
        return new
        {
            LanguageId = langId,
            FileSize = new FileInfo(file).Length,
            Version = version,
            Created = File.GetLastWriteTime(file),
            ProclamationCount = proclamationCount,
            ThemebookCount = themebookCount,
        };
    }

    async Task Serve()
    {
        while (listener.IsListening)
        {
            HttpListenerContext context;
            try
            {
                context = await listener.GetContextAsync();
            }
            catch (Exception) when (!listener.IsListening)
            {
                return;
            }
            var path = context.Request.Url!.AbsolutePath;
            var file = Path.Combine(packFolder, Path.GetFileName(path));
            byte[]? body = path switch
            {
                "/AppData/version.json" => JsonSerializer.SerializeToUtf8Bytes(versions),
                _ when path.StartsWith("/AppData/bddata.") && File.Exists(file) => File.ReadAllBytes(file),
                _ => null,
            };
            context.Response.StatusCode = body == null ? 404 : 200;
            if (body != null)
            {
                context.Response.ContentLength64 = body.Length;
                await context.Response.OutputStream.WriteAsync(body);
            }
            context.Response.Close();
        }
    }

    public void Dispose()
    {
        listener.Close();
        Directory.Delete(packFolder, true);
    }
}
