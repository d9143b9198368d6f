/*
 * Reads theme books and their sections through the connection held by DatabaseManager. Sections
 * are linked to a theme book by ThemebookId and come back ordered by their Id.
 */
using FensaLio.Services;
using lorbetro.lib;
using FensaLio_Database_Creator.Entities;

namespace FensaLio.Repositories
{
    public class ThemeBookRepository
    {
        private TLangDef LangDef;
        private DatabaseManager db;

        public ThemeBookRepository(DatabaseManager dbconn)
        {
            db = dbconn;
            LangDef = db.LangDef;
        }

        public async Task<IEnumerable<ThemeBook>> FetchAll()
        {
            return await db.Connection.Table<ThemeBook>().ToListAsync();
        }

        public async Task<ThemeBook> FetchByHeftNr(string id)
        {
            // Returns null when no theme book has this HeftNr.
            return await db.Connection.Table<ThemeBook>().Where(i => i.HeftNr == id).FirstOrDefaultAsync();
        }

        /// <summary>
        /// Forwards the theme book's Id to the overload below, so both return the same sections.
        /// </summary>
        public async Task<IEnumerable<ThemeBookItem>> FetchSectionsForThemebook(ThemeBook themeBook)
        {
                return await FetchSectionsForThemebook(themeBook.Id);
        }

        public async Task<IEnumerable<ThemeBookItem>> FetchSectionsForThemebook(int themebookId)
        {
            return await db.Connection.Table<ThemeBookItem>().Where(i => i.ThemebookId == themebookId).OrderBy(i => i.Id).ToListAsync();
        }

        /// <summary>
        /// Counts theme books only, not their sections.
        /// </summary>
        public async Task<int> CountAsync()
        {
            return await db.Connection.Table<ThemeBook>().CountAsync();
        }

    }
}
