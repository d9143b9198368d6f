/*
 * Stores one reading position for each combination of document type, document id and current
 * UserPreferences.Language in the user database. UpdateReadingPosition looks up the row for those
 * three values and either updates it or inserts a new one. The fetch methods use the language
 * current at call time, so the same document gets a separate position in each language. Clear
 * removes the rows of every language.
 */
using FensaLio.Entities;
using FensaLio.Services;
using SQLite;

namespace FensaLio.Repositories
{
    public class ReadingPositionRepository
    {

        private UserDatabaseManager db;

        public ReadingPositionRepository(UserDatabaseManager dbconn)
        {
            db = dbconn;
            // The table is there before the constructor returns, so the first query finds it.
            db.Connection.CreateTableAsync<UserReadingPosition>().Wait();
        }

        public async Task<UserReadingPosition?> FetchReadingPosition(EDocumentType documentType, string documentId)
        {
            var lang = UserPreferences.Language;
            // If several rows match, only the first one returned is used.
            var resultList = await db.Connection.QueryAsync<UserReadingPosition>("SELECT * FROM ReadingPositions WHERE DocumentId = ? AND DocumentType = ? AND Language = ?", documentId, documentType, lang);
            if (resultList.Count() > 0)
            {
                return resultList[0];
            }
            return null;
        }

        /// <summary>
        /// Null means no position is stored for this document in the current language.
        /// </summary>
        public async Task<string> FetchReadingPositionBdnr(EDocumentType documentType, string documentId)
        {
            var result = await FetchReadingPosition(documentType, documentId);
            if (result != null)
            {
                return result.Position;
            }
            return null;
        }

        public async Task UpdateReadingPosition(EDocumentType documentType, string documentId, string Position)
        {
            var result = await FetchReadingPosition(documentType, documentId);
            if (result != null)
            {
                result.Position = Position;
                await db.Connection.UpdateAsync(result);
            }
            else
            {
                // The new row's Language is read from UserPreferences again here, separately from
                // the lookup above.
                result = new UserReadingPosition() { Language = UserPreferences.Language, DocumentType = documentType, DocumentId = documentId, Position = Position };
                await db.Connection.InsertAsync(result);
            }
        }

        public async Task Clear()
        {
            await db.Connection.DeleteAllAsync<UserReadingPosition>();
        }
    }
}
