/*
 * Keeps one install record per language in the user database, whose table the constructor creates
 * before returning. UpdateTableFromTLangDef adds rows for active languages, and
 * RemoveInactiveLanguages deletes rows whose language is unknown or inactive.
 * SetLanguagesWithoutDatabaseFileToInactive resets rows whose database file is missing.
 * DetectUpdate loads VersionManager's data first and then copies it into each row's update fields.
 * Every write except the delete goes through StoreInstalledLanguageAsync, which chooses insert or
 * update by Id.
 */
using FensaLio.Entities;
using FensaLio.Services;
using lorbetro.lib;
using SQLite;

namespace FensaLio.Repositories
{
    public class InstalledLanguageRepository
    {
        private UserDatabaseManager db;
        private VersionManager versionManager;

        public InstalledLanguageRepository(UserDatabaseManager dbconn, VersionManager verManager)
        {
            db = dbconn;
            // The table is there before the constructor returns, so the first query finds it.
            db.Connection.CreateTableAsync<UserInstalledLanguage>().Wait();
            versionManager = verManager;
        }

        /// <summary>
        /// Any exception comes back as null, including the one FirstAsync throws when no row
        /// matches, so callers read null as "not stored yet".
        /// </summary>
        public async Task<UserInstalledLanguage> FetchInstalledLanguageByLangIdAsync(string langId)
        {
            var item = db.Connection.Table<UserInstalledLanguage>().Where(l => l.LanguageId == langId);
            try
            {
                return await item.FirstAsync();
            }
            catch
            {
                return null;
            }
        }

        public async Task<IEnumerable<UserInstalledLanguage>> FetchAll()
        {
            return await db.Connection.Table<UserInstalledLanguage>().ToListAsync();
        }

        /// <summary>
        /// An Id of zero is taken as a row not yet stored and is inserted; any other Id updates the
        /// existing row.
        /// </summary>
        public async Task StoreInstalledLanguageAsync(UserInstalledLanguage item)
        {
            if (item.Id != 0)
            {
                await db.Connection.UpdateAsync(item);
            }
            else
            {
                await db.Connection.InsertAsync(item);
            }
        }

        public async Task DetectUpdate()
        {
            // prüfe, ob Internetzugang möglich ist
            var access = Connectivity.Current.NetworkAccess;
            // Without internet access nothing is loaded and no row changes.
            if (access == NetworkAccess.Internet)
            {
                // hole aktuelle Version für alle verfügbaren Sprachen -> Liste updateVersion
                await versionManager.LoadVersionInfo();
                // hole alle installierten Sprachen -> Liste der InstalledLanguage
                var installedLanguages = await FetchAll();
                // ergänze deren Update-Wert
                foreach (var ele in installedLanguages)
                {
                    // Languages for which VersionManager has no info keep their previous update
                    // fields.
                    var verinfo = versionManager.GetVersionInfo(ele.LanguageId);
                    if (verinfo != null)
                    {
                        ele.UpdateVersion = verinfo.Version;
                        ele.UpdateDate = verinfo.Created;
                        ele.UpdateFileSize = verinfo.FileSize;
                        // Divides by a fixed constant and formats the result as a percentage with
                        // one decimal. A count equal to the constant gives 1.0, shown as 100.0
                        // with the culture's percent sign.
                        double percentage = verinfo.ProclamationCount / 7867.0;
                        ele.UpdatePercentage = string.Format("{0,1:P1}", percentage);
                        await StoreInstalledLanguageAsync(ele);
                    }
                }
            }
        }

        /// <summary>
        /// erzeuge einen DB-Eintrag Installed Languages (wenn noch nicht vorhanden) für jede in TLangDef verwendete Sprache
        /// </summary>
        public async Task UpdateTableFromTLangDef()
        {
            foreach (var ele in TLangDefContainer.GetActiveLanguageList())
            {
                // Identifiers are lowercased before lookup and before storage, so definitions with
                // "AB" and "ab" map to one row.
                var installedLanguage = await FetchInstalledLanguageByLangIdAsync(ele.Identifier.ToLower());
                if (installedLanguage == null)
                {
                    installedLanguage = new UserInstalledLanguage();
                    installedLanguage.LanguageId = ele.Identifier.ToLower();
                    installedLanguage.LanguageName = ele.LangName;
                    installedLanguage.LanguageFlag = ele.LangFlag;
                    // -1 marks the language as not installed;
                    // SetLanguagesWithoutDatabaseFileToInactive writes the same value.
                    installedLanguage.VersionInstalled = -1;
                    await StoreInstalledLanguageAsync(installedLanguage);
                }
            }
        }

        public async Task RemoveInactiveLanguages()
        {
            var list = await FetchAll();
            foreach (var ele in list)
            {
                // The stored, lowercased LanguageId is used for this lookup. A null result is
                // treated like an inactive language, and the row is deleted.
                var lang = TLangDefContainer.GetLanguageByIdentifier(ele.LanguageId);
                if (lang == null || !lang.Active)
                {
                    await db.Connection.DeleteAsync(ele);
                }
            }
        }

        public async Task SetLanguagesWithoutDatabaseFileToInactive()
        {
            var list = await FetchAll();
            foreach (var ele in list)
            {
                // Only rows with a positive installed version are checked, so rows at -1 or 0 are
                // skipped.
                if (ele.VersionInstalled > 0 && DatabaseChecker.LanguageInstalled(ele.LanguageId) == false)
                {
                    ele.VersionInstalled = -1;
                    await StoreInstalledLanguageAsync(ele);
                }
            }
        }
    }
}
