/*
 * Saves searches and their per-word details in the user database and creates both tables in the
 * constructor. A search row holds the current language, the search text and a results string. Its
 * items point back to it through ParentId, which FetchSearchWordsAsync matches against the
 * search's Id.
 */
using FensaLio.Entities;
using FensaLio.Services;
using Microsoft.Maui.Controls;
using SQLite;
using System.Text.Json;

namespace FensaLio.Repositories
{


    public class SavedSearchRepository
    {
        private UserDatabaseManager db;

        public SavedSearchRepository(UserDatabaseManager dbconn)
        {
            db = dbconn;
            // Blocks on both table creations, so later calls on this instance find both tables.
            db.Connection.CreateTableAsync<UserSavedSearch>().Wait();
            db.Connection.CreateTableAsync<UserSavedSearchItem>().Wait();
        }

        public async Task<UserSavedSearch> SaveSearchAsync(string searchWords, string results)
        {
            UserSavedSearch search = new UserSavedSearch();
            search.Language = UserPreferences.Language;
            search.SearchString = searchWords;
            search.Results = results;

            await db.Connection.InsertAsync(search);

            return search;

        }

        /// <summary>
        /// parentId must be the Id of a stored search, or FetchSearchWordsAsync will not find this
        /// item.
        /// </summary>
        public async Task SaveSearchItemAsync(int parentId, string searchWord, int resultCount, bool isStopWord)
        {
            UserSavedSearchItem item = new UserSavedSearchItem();
            item.ParentId = parentId;
            item.SearchWord = searchWord;
            item.IsStopWord = isStopWord;
            item.ResultCount = resultCount;
            await db.Connection.InsertAsync(item);
        }

        public async Task<IEnumerable<UserSavedSearch>> FetchAllSearchesAsync()
        {
            return await db.Connection.Table<UserSavedSearch>().ToListAsync();
        }

        /// <summary>
        /// FirstAsync throws when no search has this Id instead of returning null.
        /// </summary>
        public async Task<UserSavedSearch> FetchSearchByIdAsync(int Id)
        {
            return await db.Connection.Table<UserSavedSearch>().Where(x => x.Id == Id).FirstAsync();
        }

        public async Task<IEnumerable<UserSavedSearchItem>> FetchSearchWordsAsync(UserSavedSearch item)
        {
            return await db.Connection.Table<UserSavedSearchItem>().Where(x => x.ParentId == item.Id).ToListAsync();
        }
    }
}
