/*
 * Fetches a file over HTTP into a temporary file, copies it to a .part file next to the target,
 * and then renames that over the target. Progress and a stage label go to the callback throughout.
 * Download drives the whole sequence and calls MoveFileToDestination itself, so FileUrl and
 * TargetFileName must be set before it runs. The temporary and .part names are shared between
 * these steps and Cleanup, which deletes whichever of them is still on disk.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace FensaLio.Services;

public class Downloader
{
    private string TemporaryFileName;
    public string FileUrl { get; set; }
    public string TargetFileName { get; set; }
    private string PartFileName => TargetFileName + ".part";
    /// <summary>
    /// Both copy loops move data in chunks of this size and report progress once per chunk.
    /// </summary>
    private int bufferSize = 8192;
    private long FileSize;
    private IProgressCallback progressCallback;

    public Downloader(IProgressCallback callback)
    {
        progressCallback = callback;
    }

    public async Task Download(CancellationToken token)
    {
        TemporaryFileName = Path.GetTempFileName();
        UpdateProgress(0, 1);
        progressCallback.OnSetLabel("Downloading...");
        using var httpClient = new HttpClient();

        using var response = await httpClient.GetAsync(this.FileUrl);
        if (!response.IsSuccessStatusCode) { throw new Exception(response.StatusCode.ToString()); }
        FileSize = response.Content.Headers.ContentLength ?? 0;
        // A missing or very small Content-Length is replaced by a fixed estimate so the progress
        // bar still moves. If the real body is larger, the fraction simply stops at 1.
        if(FileSize < 16384) { FileSize = 37748736; /*a guess*/ }

        long bytesRead = 0;
        UpdateProgress(bytesRead, FileSize);
        
        using (var fileStream = File.OpenWrite(TemporaryFileName))
        {
            using (var stream = await response.Content.ReadAsStreamAsync(token))
            {
                bytesRead = 0;
                byte[] buffer = new byte[bufferSize];
                var isMoreDataToRead = true;

                do
                {
                    token.ThrowIfCancellationRequested();

                    var read = await stream.ReadAsync(buffer, 0, buffer.Length, token);

                    if (read == 0) { isMoreDataToRead = false; }
                    else
                    {
                        await fileStream.WriteAsync(buffer, 0, read);
                        bytesRead += read;
                        UpdateProgress(bytesRead, FileSize);
                    }
                }
                while (isMoreDataToRead);
            }
        }
        await MoveFileToDestination(token);
        // Cleanup is skipped if an exception is thrown above; the caller then calls it.
        Cleanup();
    }


    public async Task MoveFileToDestination(CancellationToken token)
    {
        progressCallback.OnSetLabel("Installing...");
        UpdateProgress(0, 1);

        // The copy goes to a file beside the target, which replaces the old database only once it
        // is complete, so a cancellation or I/O error during the copy leaves the old one in place.
        using (var sourceStream = File.OpenRead(TemporaryFileName))
        {
            using (var destinationStream = File.Create(PartFileName))
            {
                long bytesRead = 0;
                byte[] buffer = new byte[bufferSize];
                var isMoreDataToRead = true;

                do
                {
                    token.ThrowIfCancellationRequested();

                    var read = await sourceStream.ReadAsync(buffer, 0, buffer.Length, token);

                    if (read == 0) { isMoreDataToRead = false; }
                    else
                    {
                        await destinationStream.WriteAsync(buffer, 0, read, token);
                        bytesRead += read;
                        UpdateProgress(bytesRead, FileSize);
                    }
                }
                while (isMoreDataToRead);
            }
        }
        // The old file is deleted first because File.Move with two arguments throws when the
        // destination already exists.
        if (File.Exists(TargetFileName))
        { File.Delete(TargetFileName); }
        File.Move(PartFileName, TargetFileName);
    }


    private void UpdateProgress(long bytesRead, long fileSize)
    {
        if (progressCallback == null) return;

        // For example, 4,096 of 8,192 bytes gives 0.5. Values outside 0 to 1 are pinned to the
        // nearest end.
        double percentDone = (double)bytesRead / fileSize;
        if (percentDone < 0) { percentDone = 0; }
        if (percentDone > 1) { percentDone = 1; }
        progressCallback.OnProgress(percentDone);
    }


    public void Cleanup()
    {
        // File.Exists returns false for a null path, so calling this before Download has chosen a
        // temporary name deletes nothing and does not throw.
        if (File.Exists(TemporaryFileName))
        {
            File.Delete(TemporaryFileName);
        }
        if (File.Exists(PartFileName))
        {
            File.Delete(PartFileName);
        }
    }
}
