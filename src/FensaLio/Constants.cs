using System;

using SQLite;

namespace FensaLio
{
    public static class Constants
    {
        // the filename for the SQLite database
        public const string DatabaseFilename = "data.db3";

        // the SQLite flags
        public const SQLite.SQLiteOpenFlags Flags =
            // open the database in read/write mode
            SQLiteOpenFlags.ReadWrite |
            // create the database if it doesn't exist
            SQLiteOpenFlags.Create |
            // enable multi-threaded database access
            SQLiteOpenFlags.SharedCache;

        // The DatabasePath property returns the full path of the database file.
        public static string DatabasePath
        {
            get
            {
                return System.IO.Path.Combine(
                    Microsoft.Maui.Storage.FileSystem.AppDataDirectory,
                    DatabaseFilename);
            }
        }

        /// <summary>
        /// The environment variable FENSALIO_SERVER (scheme, host and port) points a download
        /// address at another server, keeping its path; unset, the address stays as written.
        /// </summary>
        public static string AtDownloadServer(string url)
        {
            string server = Environment.GetEnvironmentVariable("FENSALIO_SERVER");
            return string.IsNullOrEmpty(server) ? url : server.TrimEnd('/') + new Uri(url).PathAndQuery;
        }

        /// <summary>
        /// The supported language codes in lower case, matching the translation table headers.
        /// </summary>
        public static string AllLanguagesCommaSeparated
        {
            get
            {
                return "de,en,nl,es,it,fr,hr,ko,sk,sl";
            }
        }
    }
}
