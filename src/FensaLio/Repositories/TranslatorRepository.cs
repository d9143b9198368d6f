/*
 * Reads translators through the connection held by DatabaseManager, either all of them or one by
 * Id.
 */
using FensaLio.Entities;
using FensaLio.Services;

namespace FensaLio.Repositories
{
    public class TranslatorRepository
    {
        private DatabaseManager db;

        public TranslatorRepository(DatabaseManager dbconn)
        {
            db = dbconn;
        }

        /// <summary>
        /// FirstAsync throws when no translator has this Id instead of returning null.
        /// </summary>
        public async Task<Translator> FetchByIdAsync(int id)
        {
            return await db.Connection.Table<Translator>().Where(i => i.Id == id).FirstAsync();
        }

        public async Task<IEnumerable<Translator>> FetchAllAsync()
        {
            return await db.Connection.Table<Translator>().ToListAsync();
        }

    }
}
