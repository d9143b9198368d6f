/*
 * Drives a language-selection screen. The chosen language is kept apart from the list of other
 * languages, language database files are downloaded on request, and download progress is written
 * into a shared info object. Initialize syncs the language table and checks the preferred
 * language's database file, falling back to the first valid one or the "XX" placeholder, then
 * rebuilds the lists. StartDownload and GoToMainMenu can call DownloadLanguage, whose finally
 * block calls Initialize, so the lists are rebuilt after every attempt. UserPreferences.Language
 * is the state read and written across all of these methods.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using System.Collections.ObjectModel;
using LocalizationResourceManager.Maui;
using FensaLio.Repositories;
using FensaLio.Services;
using System.Globalization;

namespace FensaLio.ViewModel
{
    public partial class MainViewModel : ObservableObject, IProgressCallback
    {
        private readonly DatabaseManager db;
        private readonly VersionManager versionManager;
        private readonly InstalledLanguageRepository languageRepository;
        private LocalizationResourceManager.Maui.ILocalizationResourceManager loc;
        private lorbetro.lib.TLangDef LangDef;

        [ObservableProperty]
        private ObservableCollection<TLanguage> languages;
        [ObservableProperty]
        private TDownloadInfo downloadInfo;
        [ObservableProperty]
        private TLanguage activeLanguage;

        public MainViewModel(DatabaseManager dbm, VersionManager vm, InstalledLanguageRepository langRepo, LocalizationResourceManager.Maui.ILocalizationResourceManager localizationManager)
        {
            // The culture starts from the stored preference; when no definition matches, "de" is
            // used, and its Identifier sets the localization culture below.
            this.LangDef = lorbetro.lib.TLangDefContainer.GetLanguageByIdentifier(UserPreferences.Language);
            if (this.LangDef == null)
                this.LangDef = lorbetro.lib.TLangDefContainer.GetLanguageByIdentifier("de");
            this.db = dbm;
            this.Languages = new ObservableCollection<TLanguage>();
            this.loc = localizationManager;
            this.loc.CurrentCulture = new CultureInfo(this.LangDef.Identifier);
            this.versionManager = vm;
            this.languageRepository = langRepo;
            this.DownloadInfo = new TDownloadInfo();
        }

        [RelayCommand]
        private async Task Initialize()
        {
            // The four repository steps are awaited in this order before FetchAll, so the fetch
            // sees the table after all of them have run.
            await languageRepository.UpdateTableFromTLangDef();
            await languageRepository.RemoveInactiveLanguages();
            await languageRepository.SetLanguagesWithoutDatabaseFileToInactive();
            await languageRepository.DetectUpdate();

            string ActiveLangId = UserPreferences.Language;
            // If the preferred language's file is not a valid database, the preference is replaced
            // and saved; for example, "fr" without a valid file becomes the first valid active
            // language, or "XX".
            if (!DatabaseChecker.FileIsValidDatabase(DatabaseChecker.GetFileName(ActiveLangId)))
            {
                ActiveLangId = GetFirstInstalledLanguageOrXX();
                UserPreferences.Language = ActiveLangId;
            }

            var NewLanguages = new ObservableCollection<TLanguage>();
            var entities = await languageRepository.FetchAll();
            foreach (var e in entities)
            {
                TLanguage language = new TLanguage();
                language.langId = e.LanguageId;
                language.langName = e.LanguageName;
                language.langFlag = e.LanguageFlag;
                // VersionInstalled above zero counts as installed; an update is flagged only for
                // installed rows with a higher UpdateVersion, e.g. installed 3 and update 4 gives
                // true, installed 0 and update 4 gives false.
                language.langInstalled = (e.VersionInstalled > 0);
                language.langNotInstalled = !language.langInstalled;
                language.langHasUpdate = ((e.UpdateVersion > e.VersionInstalled) && (e.VersionInstalled > 0));
                language.langPercentage = e.UpdatePercentage;

                // The active language is left out of Languages, so the list holds only the others.
                if (ActiveLangId == language.langId)
                    this.ActiveLanguage = language;
                else
                    NewLanguages.Add(language);
            }
            // The whole collection is replaced rather than cleared and refilled, so the generated
            // Languages property raises a single change.
            this.Languages = NewLanguages;

            // No stored row has the id "XX", so a placeholder with a localized prompt label and a
            // generic flag becomes the active language.
            if (ActiveLangId == "XX")
            {
                TLanguage language = new TLanguage();
                language.langId = "XX";
                language.langName = loc.GetValue("MainPage_Label_Select");
                language.langFlag = "eu.png";
                this.ActiveLanguage = language;
            }
        }

        /// <summary>
        /// Both IProgressCallback methods only write into the shared DownloadInfo; DownloadLanguage
        /// hands this instance to the Downloader.
        /// </summary>
        public void OnProgress(double progress)
        {
            this.DownloadInfo.DownloadProgress = progress;
        }

        public void OnSetLabel(string label)
        {
            this.DownloadInfo.DownloadLabel = label;
        }

        /// <summary>
        /// Keeps the first active definition whose lowercased identifier has a valid database file;
        /// the tmpId == "XX" test stops later matches from overwriting it, though the loop still
        /// runs to the end. Returns "XX" when none qualify.
        /// </summary>
        private string GetFirstInstalledLanguageOrXX()
        {
            string tmpId = "XX";
            var langDefList = lorbetro.lib.TLangDefContainer.GetActiveLanguageList();
            foreach (lorbetro.lib.TLangDef langDef in langDefList)
            {
                if (DatabaseChecker.FileIsValidDatabase(DatabaseChecker.GetFileName(langDef.Identifier.ToLower())) && (tmpId == "XX"))
                    tmpId = langDef.Identifier.ToLower();
            }
            return tmpId;
        }

        [RelayCommand]
        private async Task StartDownload(TLanguage parameter)
        {
            // The row is reloaded by id, so the version checks use stored values rather than the
            // tapped item.
            var clickedLanguage = await languageRepository.FetchInstalledLanguageByLangIdAsync(parameter.langId);
            if (clickedLanguage == null)
                return;

            // There are three cases. An installed language with a newer version asks to update and
            // is selected even if the update is declined. A language that is not installed is
            // downloaded and selected only when permitted. An installed, current language is
            // simply selected.
            if ((clickedLanguage.VersionInstalled > 0) && (clickedLanguage.UpdateVersion > clickedLanguage.VersionInstalled))
            {
                if (await AskForUpdate())
                    await DownloadLanguage(clickedLanguage.LanguageId);
                UserPreferences.Language = clickedLanguage.LanguageId;
            }
            else
            {
                // -1 marks a language that has never been downloaded; 0, like -1, is not installed.
                if (clickedLanguage.VersionInstalled <= 0)
                {
                    if (await AskForDownloadPermission())
                    {
                        await DownloadLanguage(clickedLanguage.LanguageId);
                        UserPreferences.Language = clickedLanguage.LanguageId;
                    }
                } else
                {
                    UserPreferences.Language = clickedLanguage.LanguageId;
                }
            }
            // After a download this is a second rebuild, since DownloadLanguage already calls
            // Initialize.
            await Initialize();
        }

        private async Task DownloadLanguage(string langId)
        {
            // IsDownloading is set here and cleared in finally, so it also resets when the
            // download fails.
            this.DownloadInfo.IsDownloading = true;
            var dl = new Downloader(this);
            dl.FileUrl = DatabaseChecker.GetFileUrl(langId);
            dl.TargetFileName = DatabaseChecker.GetFileName(langId);
            try
            {
                await dl.Download(CancellationToken.None);
                UserPreferences.Language = langId;
                var installedLanguage = await this.languageRepository.FetchInstalledLanguageByLangIdAsync(langId);
                // Storing UpdateVersion as the installed version means the language no longer
                // counts as having an update.
                installedLanguage.VersionInstalled = installedLanguage.UpdateVersion;
                await languageRepository.StoreInstalledLanguageAsync(installedLanguage);
            }
            catch (Exception ex)
            {
                // An exception message of exactly "NotFound" selects the not-found text; any other
                // failure gets the generic error.
                if (ex.Message == "NotFound")
                    await Application.Current!.MainPage!.DisplayAlert(loc.GetValue("Label_Error"), loc.GetValue("Error_Download404"), loc.GetValue("Label_ButtonOk"));
                else
                    await Application.Current!.MainPage!.DisplayAlert(loc.GetValue("Label_Error"), loc.GetValue("Error_DownloadError"), loc.GetValue("Label_ButtonOk"));
                // If the failure left no valid file, the preference falls back to another
                // installed language or "XX".
                if (!DatabaseChecker.FileIsValidDatabase(DatabaseChecker.GetFileName(langId)))
                    UserPreferences.Language = GetFirstInstalledLanguageOrXX();
            }
            finally
            {
                // Cleanup runs after success and failure alike.
                dl.Cleanup();
                this.DownloadInfo.IsDownloading = false;
                await Initialize();
            }
        }

        [RelayCommand]
        private async Task GoToMainMenu()
        {
            // The "XX" placeholder has no database, so nothing happens until a real language is
            // active.
            if ((this.ActiveLanguage != null) && (this.ActiveLanguage.langId != "XX"))
            {
                var LangDef = lorbetro.lib.TLangDefContainer.GetLanguageByIdentifier(this.ActiveLanguage.langId);
                // The culture and the preference are set before SwitchLanguageAsync is awaited.
                this.loc.CurrentCulture = new CultureInfo(LangDef.Identifier.ToLower());
                UserPreferences.Language = LangDef.Identifier.ToLower();
                await this.db.SwitchLanguageAsync();

                var activatedLanguage = await this.languageRepository.FetchInstalledLanguageByLangIdAsync(this.ActiveLanguage.langId);
                // If the update is declined or notifications are off, navigation still goes on
                // with the installed version.
                if (activatedLanguage.UpdateVersion > activatedLanguage.VersionInstalled)
                {
                    if (await AskForUpdate())
                        await DownloadLanguage(activatedLanguage.LanguageId);
                }

                await Shell.Current.GoToAsync(nameof(Pages.MainMenuPage));
            }
        }

        async Task<bool> AskForUpdate()
        {
            // With update notifications off, updates are declined without a prompt.
            if (UserPreferences.UpdateNotificationOff)
                return false;
            return await Application.Current!.MainPage!.DisplayAlert(loc.GetValue("MainPage_Label_Update"), loc.GetValue("MainPage_Label_UpdateAvailable"), loc.GetValue("Label_ButtonYes"), loc.GetValue("Label_ButtonNo"));
        }

        async Task<bool> AskForDownloadPermission()
        {
            // This is the reverse of AskForUpdate: with notifications on, permission is granted
            // silently; only when they are off is the user asked about internet access.
            if (!UserPreferences.UpdateNotificationOff)
                return true;
            return await Application.Current!.MainPage!.DisplayAlert(loc.GetValue("MainPage_Label_Downloading"), loc.GetValue("MainPage_Label_AskForInternetAccess"), loc.GetValue("Label_ButtonYes"), loc.GetValue("Label_ButtonNo"));
        }
    }
}
