/*
 * Looks up search words by substring and joins the bdnr strings of every matching row into one
 * string.
 */
using FensaLio.Entities;
using FensaLio.Services;
using System.Text.Json;

namespace FensaLio.Repositories
{
    public class SearchWordRepository
    {
        private DatabaseManager db;

        public SearchWordRepository(DatabaseManager dbconn)
        {
            db = dbconn;
        }

        public async Task<string> FetchBdnrsForSearchWord(string searchWord)
        {
            string bdnrs = "";
            // select tabelle where $searchword like word
            string sql = "SELECT * FROM searchwords WHERE Word LIKE ?";
            // The % on both sides matches the word anywhere in Word. Trimmed Bdnrs are appended
            // with no separator, and no match gives an empty string.
            var result = await db.Connection.QueryAsync<SearchWord>(sql, "%" + searchWord + "%");
            if (result.Count > 0)
            {
                foreach (var ele in result)
                {
                    bdnrs += ele.Bdnrs.Trim();
                }
            }
            return bdnrs;
        }
    }
}
