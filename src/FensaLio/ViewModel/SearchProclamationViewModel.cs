using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using System.Text.RegularExpressions;
using LocalizationResourceManager.Maui;

using FensaLio.Repositories;
using FensaLio.Entities;
using FensaLio.Services;
using lorbetro.lib;
using System.Threading.Tasks;

namespace FensaLio.ViewModel
{
    public partial class SearchProclamationViewModel : ObservableObject, IQueryAttributable, IProgressCallback
    {
        private readonly ProclamationRepository proclamationRepository;
        private readonly TranslatorRepository translatorRepository;
        private readonly SavedSearchRepository savedSearchRepository;
        private readonly EntityCache cache;
        private readonly ILocalizationResourceManager loc;
        private int ParameterSearch;
        private string ParameterBdnr;
        private TLangDef LangDef;

        // Modify BdNr, BdTitel and BdKundgabeHtml to modify what the user sees
        [ObservableProperty] string bdNr;
        [ObservableProperty] string bdTitel;
        [ObservableProperty] string bdKundgabeHtml;
        // Binding to control the Visibility of the Next and Previous button
        [ObservableProperty] string bdNext;
        [ObservableProperty] string bdPrev;

        [ObservableProperty] string bdTranslator;
        [ObservableProperty] string bdDatumUndBuch;
        // Labels to binding the Visibility of Page Start and End Button
        [ObservableProperty] string firstInList;
        [ObservableProperty] string lastInList;
        // Binding to modify the progressbar at the end of the page
        [ObservableProperty] double progress;


        // Object to handle the apptheme
        [ObservableProperty] private IAppTheme appTheme;

        // special objects
        UserSavedSearch searchRecord = null;
        IEnumerable<UserSavedSearchItem> savedSearchItems;
        BDNRList proclamationList = null;

        public SearchProclamationViewModel(ProclamationRepository prepo, TranslatorRepository trrepo, SavedSearchRepository srepo, EntityCache ec, ILocalizationResourceManager loc)
        {
            proclamationRepository = prepo;
            translatorRepository = trrepo;
            savedSearchRepository = srepo;
            cache = ec;
            this.loc = loc;
            AppTheme = new BaseTheme();
            LangDef = TLangDefContainer.GetLanguageByIdentifier(UserPreferences.Language);
        }
        
        /// <inheritdoc/>
        public void ApplyQueryAttributes(IDictionary<string, object> query)
        {
            // 0. init member ...
            ParameterSearch = -1;
            // ParameterBdnr starts empty so that Initialize falls back to the first result when no
            // bdnr parameter is given.
            ParameterBdnr = "";
            // 1. process s parameter
            if (query.ContainsKey("s"))
            {
                // A missing or non-numeric s parameter throws here, so Initialize never runs with
                // the -1 default.
                if (!Int32.TryParse(query["s"].ToString(), out ParameterSearch))
                { throw new ArgumentNullException("SearchProclamationViewModel::ApplyQueryAttributes s is a not a number"); }
            }
            else { throw new ArgumentNullException("SearchProclamationViewModel::ApplyQueryAttributes s is a required parameter"); }
          
            // 2. process bdnr parameter
            if (query.ContainsKey("bdnr"))
            {
                ParameterBdnr = query["bdnr"].ToString();
            }
        }

        [RelayCommand]
        public async Task Initialize()
        {
            UserSavedSearch savedSearch = await savedSearchRepository.FetchSearchByIdAsync(ParameterSearch);
            if(savedSearch == null)
            {
                throw new ArgumentException($"Cannot load search {ParameterSearch} from database");
            }
            // Results shorter than four characters are treated as holding no result at all, and
            // the page refuses to open such a search.
            if(savedSearch.Results.Length < 4)
            {
                throw new ArgumentException($"Search {ParameterSearch} has no results and should never have been stored");
            }
            searchRecord = savedSearch; // remember in object search record
            proclamationList = new BDNRList(searchRecord.Results); // create list on results

            // The searched words are loaded once here and reused by every later LoadProclamation
            // call to highlight matches.
            savedSearchItems = await savedSearchRepository.FetchSearchWordsAsync(searchRecord); // remember words searched

            // initialize with first result in list if no bdnr given
            if (ParameterBdnr=="")
            {
                // GetNum takes its argument by ref, so it works on a copy and searchRecord.Results
                // stays intact for BDNRList.
                string temp = searchRecord.Results;
                ParameterBdnr = LorbeTro.GetNum(ref temp); // get first result number
            }
            // lade proclamation
            await LoadProclamation();
            // The progress bar is set only after ParameterBdnr points at the proclamation just
            // loaded.
            UpdateProgressBar();
        }


        public async Task LoadProclamation()
        {
            Proclamation proclamation = await proclamationRepository.FetchProclamationAsync(ParameterBdnr);
            if(proclamation == null)
            {
                throw new ArgumentNullException("Cannot load proclamation " + ParameterBdnr + " from database");
            }

            BdNr = proclamation.bdNR;
            BdTitel = proclamation.bdTitel;
            // An empty string from the list means there is no neighbour, and FirstInList,
            // LastInList and the navigation commands all test for exactly that.
            BdNext = CalcNextBdnr(proclamation.bdNR);
            BdPrev = CalcPreviousBdnr(proclamation.bdNR);
            // These flags are the strings "true" or "false", not bools, because the bound
            // properties are strings.
            FirstInList = (BdPrev == "" ? "true" : "false" );
            LastInList = (BdNext == "" ? "true" : "false");
            
            Translator translator = await translatorRepository.FetchByIdAsync(proclamation.bdTranslatorId);
            // The translator name goes to GetValue as a format argument, so the outer
            // String.Format gets no extra arguments.
            BdTranslator = String.Format(loc.GetValue("ProclamationPage_Label_TranslatedBy", translator.TranslatorName));

            BdKundgabeHtml = await new ProclamationToHtmlConverter(proclamation, "").ToHtml();

            // ersetze suchbegriffe durch html angabe von farbe
            foreach (UserSavedSearchItem item in savedSearchItems)
            {
                // Only words that had hits are wrapped, so words with no results leave the text
                // unchanged.
                if(item.ResultCount > 0)
                    BdKundgabeHtml= WrapText(BdKundgabeHtml, item.SearchWord, "<span class=\"searchword\">", "</span>");
            }
            
            // pseudo-literatur bestimmen und angabe segnungsort anzeigen
            string Buch = proclamation.getBookNumber();
            string datum = proclamation.FormatDate(LangDef);
            BdDatumUndBuch = string.Format(loc.GetValue("ProclamationPage_Label_Origin", datum, Buch));
        }


        /// <summary>
        /// Wraps every case-insensitive occurrence of searchPattern in the text, not in markup, in
        /// wrapLeft and wrapRight, e.g. "Licht" in "das licht" gives
        /// "das &lt;span&gt;licht&lt;/span&gt;" with the original casing kept.
        /// </summary>
        public static string WrapText(string input, string searchPattern, string wrapLeft, string wrapRight)
        {
            // Escape characters in the searchPattern to handle special Regex characters. A match
            // inside a tag (a ">" follows before any "<") or inside the style sheet is skipped,
            // so tags, attributes and spans inserted for earlier words stay intact.
            string escapedSearchPattern= Regex.Escape(searchPattern) + "(?![^<>]*>)(?![^<]*</style>)";

            // Define the replacement text with the wrapping
            string replacement = wrapLeft + "$&" + wrapRight;

            // Perform the replacement using Regex.Replace, case insensitivity here
            RegexOptions options = RegexOptions.IgnoreCase;
            // "$&" in the replacement inserts the matched text itself, which keeps the source
            // casing rather than the search word's.
            string result = Regex.Replace(input, escapedSearchPattern, replacement, options);

            return result;
        }

        public string CalcNextBdnr(string bdnr)
        {
            return proclamationList.NextBdnr(bdnr);
        }

        public string CalcPreviousBdnr(string bdnr)
        {
            return proclamationList.PreviousBdnr(bdnr);
        }

        [RelayCommand]
        public async Task NavigateNext()
        {
            if(BdNext != "")
            {
                ParameterBdnr = BdNext;
                // The reached bdnr is saved in the preferences before loading, so it is stored
                // even if the load then throws.
                UserPreferences.LastThemeBookBdnr = ParameterBdnr; // store as last bdnr
                await LoadProclamation();
                UpdateProgressBar();
            }
        }

        [RelayCommand]
        public async Task NavigatePrevious()
        {
            if(BdPrev != "")
            {
                ParameterBdnr = BdPrev;
                UserPreferences.LastThemeBookBdnr = ParameterBdnr; // store as last bdnr
                await LoadProclamation();
                UpdateProgressBar();
            }
        }

        /// <summary>
        /// Updates the progress bar to the current value
        /// </summary>
        public void UpdateProgressBar()
        {
            // GetPosition's result is passed straight into Progress, so it must already be in the
            // 0 to 1 range a progress bar expects.
            OnProgress(proclamationList.GetPosition(ParameterBdnr));
        }

        /// <inheritdoc/>
        public void OnProgress(double progress)
        {
            Progress = progress;
        }

        /// <inheritdoc/>
        public void OnSetLabel(string label)
        {

        }
    }
}
