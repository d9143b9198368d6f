// Starts the download server stand-in: dotnet run --project stubs/DownloadServer -- <port> [sql folder]
using FensaLio.DownloadServer;

var port = int.Parse(args[0]);
using var server = DownloadServer.Start(port, args.Length > 1 ? args[1] : AppContext.BaseDirectory);
Console.WriteLine($"Serving the sample language packs on http://127.0.0.1:{port}/AppData/ (Ctrl+C ends)");
var done = new TaskCompletionSource();
Console.CancelKeyPress += (_, e) => { e.Cancel = true; done.TrySetResult(); };
await done.Task;
