/*
 * Returns every stop word through the connection held by DatabaseManager as one list, with no
 * filtering or lookup by word.
 */
using FensaLio.Entities;
using FensaLio.Services;

namespace FensaLio.Repositories
{
    public class StopWordRepository
    {
        private DatabaseManager db;

        public StopWordRepository(DatabaseManager dbconn)
        {
            db = dbconn;
        }

        public async Task<IEnumerable<StopWord>> FetchAllAsync()
        {
            return await db.Connection.Table<StopWord>().ToListAsync();
        }

    }
}
