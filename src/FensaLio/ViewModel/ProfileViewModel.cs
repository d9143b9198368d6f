/*
 * Builds the state for a profile page: the installed languages, a three-way font size choice and
 * an update notification switch. Initialize rebuilds the language list from the installed language
 * repository and copies the stored font size and notification preference into the bound flags.
 * DeleteLanguage removes a language's database file, marks its record as not installed and then
 * calls Initialize again, so the list shows the change. Font size clicks store the new size in
 * UserPreferences and then update the flags through UpdateFontSizeSelection.
 */
using System;
using CommunityToolkit.Mvvm.ComponentModel;
using FensaLio.Services;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.Input;
using FensaLio.Repositories;
using FensaLio.Entities;
using System.Collections.ObjectModel;
using LocalizationResourceManager.Maui;


namespace FensaLio.ViewModel 
{
    public class TLanguageItem {
        public string langId {get; set;} = null!;
        public string flag {get; set;} = null!;
        public string name {get; set;} = null!;
        public bool isActive {get; set;}
        public bool hasUpdate {get; set;}
        public bool canDelete {get; set;}
        public string filesize {get; set;} = null!;
    }
    
    public partial class ProfileViewModel : ObservableObject
    {
        private InstalledLanguageRepository installedLanguagesRepository;
        private readonly ILocalizationResourceManager localizationManager;
        
        [ObservableProperty]
        public ObservableCollection<TLanguageItem> languages;
        
        [ObservableProperty]
        public bool selectedSmall;
        
        [ObservableProperty]
        public bool selectedMedium;
        
        [ObservableProperty]
        public bool selectedLarge;
        
        [ObservableProperty]
        public bool selectedUpdateNotificationOff;

        public ProfileViewModel(InstalledLanguageRepository ilangrepo, ILocalizationResourceManager loc) {
            this.languages = new ObservableCollection<TLanguageItem>();
            this.installedLanguagesRepository = ilangrepo;
            this.localizationManager = loc;
        }
        
        [RelayCommand]
        public async Task Initialize() {
            // Clearing first keeps repeated calls, such as the one after a delete, from adding
            // duplicate entries.
            this.Languages.Clear();
            var data = await this.installedLanguagesRepository.FetchAll();
            foreach(UserInstalledLanguage item in data)
            {
                var languageItem = new TLanguageItem();
                // Only languages with a positive installed version are listed, so a record set to
                // -1 by DeleteLanguage drops out.
                if (item.VersionInstalled > 0)
                {
                  languageItem.langId = item.LanguageId.ToLower();
                  languageItem.flag = item.LanguageFlag;
                  languageItem.name = item.LanguageName;
                  languageItem.isActive = (item.LanguageId.ToLower() == UserPreferences.Language);
                  // The active language cannot be deleted, because canDelete is the inverse of
                  // isActive.
                  languageItem.canDelete = !languageItem.isActive;
                  // An update is flagged only when the installed version is lower, e.g. installed
                  // 3 and update 4 gives true, while 4 and 4 gives false.
                  languageItem.hasUpdate = (item.VersionInstalled < item.UpdateVersion);
                  languageItem.filesize = DatabaseChecker.GetDatabaseSizeInMb(item.LanguageId);
                  this.Languages.Add(languageItem);
                }
            }

            // Die Fontselection
            int fsize = UserPreferences.HtmlFontSize;
            UpdateFontSizeSelection(fsize);
            
            // Die Notificationselection
            this.SelectedUpdateNotificationOff = UserPreferences.UpdateNotificationOff;
        }
        
        [RelayCommand]
        public async Task DeleteLanguage(string parameter) 
        {
          var file = DatabaseChecker.GetFileName(parameter);
          if (File.Exists(file)) 
          {
            // If no file exists, the method does nothing, and the repository record keeps its
            // version.
            File.Delete(file);

            var installed = await this.installedLanguagesRepository.FetchInstalledLanguageByLangIdAsync(parameter);
            if (installed != null)
            {
                installed.VersionInstalled = -1;
                await this.installedLanguagesRepository.StoreInstalledLanguageAsync(installed);
                
                await this.Initialize();
            }
          }
        }

        
        public void OnToggleUpdateNotification(object sender, ToggledEventArgs e) 
        {
            // The stored preference is flipped without reading e.Value, and the bound property is
            // set to match it.
            bool b = UserPreferences.UpdateNotificationOff;
            UserPreferences.UpdateNotificationOff = !b;
            this.SelectedUpdateNotificationOff = !b;
        }
        
        [RelayCommand]
        public void ClickSelectFontSize(string parameter)
        {
          // int.Parse throws a FormatException on a non-numeric parameter, before anything is
          // stored.
          int selectedSize = int.Parse(parameter);
          UserPreferences.HtmlFontSize = selectedSize;
          UpdateFontSizeSelection(selectedSize);
        }
        
        /// <summary>
        /// All three flags are cleared and then at most one is set, e.g. 1 sets only
        /// SelectedMedium; a value outside 0 to 2 leaves none selected.
        /// </summary>
        public void UpdateFontSizeSelection(int parameter)
        {
            this.SelectedSmall = false;
            this.SelectedMedium = false;
            this.SelectedLarge = false;
            switch(parameter)
            {
              case 0: this.SelectedSmall = true; break;
              case 1: this.SelectedMedium = true; break;
              case 2: this.SelectedLarge = true; break;
            }
        }
    }
}
