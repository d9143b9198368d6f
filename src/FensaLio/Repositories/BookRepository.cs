/*
 * Reads books through the connection held by DatabaseManager, either the whole table or one row
 * matched by its BookId.
 */
using FensaLio.Entities;
using FensaLio.Services;

namespace FensaLio.Repositories
{
    public class BookRepository
    {
        private DatabaseManager db;

        public BookRepository(DatabaseManager dbconn)
        {
            db = dbconn;
        }

        public async Task<IEnumerable<Book>> FetchAllAsync()
        {
            return await db.Connection.Table<Book>().ToListAsync();
        }

        /// <summary>
        /// Returns null when no book has this id.
        /// </summary>
        public async Task<Book> FetchBookByIdAsync(string bookId)
        {
            return await db.Connection.Table<Book>().Where(s => s.BookId == bookId).FirstOrDefaultAsync();
        }

    }
}
