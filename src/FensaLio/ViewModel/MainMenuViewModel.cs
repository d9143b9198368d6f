/*
 * Backs the main menu. Initialize loads the proclamation and theme book counts, shows the theme
 * book entry only when any exist, and checks whether the stored read-on link still points at
 * existing data. That check splits the stored Shell route's query into key/value pairs and looks
 * up the theme book by "t" or the book by "b". The other commands navigate to fixed Shell routes,
 * and ReadOn navigates to the stored route itself.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui.ApplicationModel.Communication;
using Microsoft.Maui.Controls;
using lorbetro.lib;
using FensaLio.Repositories;
using FensaLio.Services;

namespace FensaLio.ViewModel
{
	public partial class MainMenuViewModel : ObservableObject
	{
        private DatabaseManager db;
        private ProclamationRepository proclamationRepository;
		private ThemeBookRepository themeBookRepository;
        private BookRepository bookRepository;
        private TLangDef LangDef;

        [ObservableProperty]
		private string numberOfProclamations;

        [ObservableProperty]
        private string numberOfThemebooks;

        [ObservableProperty]
        private string languageFlag;

        [ObservableProperty]
        private bool hasThemebooks;

        [ObservableProperty]
        private bool readOnAvailable;

        public MainMenuViewModel(DatabaseManager dbmanager, ProclamationRepository procRepo, ThemeBookRepository themebookRepo, BookRepository bookRepo)
        {
            db = dbmanager;
            proclamationRepository = procRepo;
            bookRepository = bookRepo;
            themeBookRepository = themebookRepo;
            // A missing language definition throws here, so the view model never exists without
            // one; LanguageFlag is read from it once.
            LangDef = TLangDefContainer.GetLanguageByIdentifier(UserPreferences.Language);
            if (LangDef == null)
            {
                throw new Exception("No language selected. This is a bug!");
            }
            LanguageFlag = LangDef.LangFlag;
        }

        [RelayCommand]
        private async Task Initialize()
		{
            int count = await proclamationRepository.CountAsync();
            NumberOfProclamations = count.ToString();

            // count is reused, so HasThemebooks reflects the theme book count, not the
            // proclamation count.
            count = await themeBookRepository.CountAsync();
			NumberOfThemebooks = count.ToString();

            HasThemebooks = count > 0;


            ReadOnAvailable = await CheckReadOnUrl();
		}

        async Task<bool> CheckReadOnUrl()
        {

            string url = UserPreferences.ReadOnUrl;
            var urlparameters = UrlParameters(url);

            // A link with no '?' or an empty query has no parameters and is treated as
            // unavailable.
            if (urlparameters == "")
                return false;


            var urlparts = urlparameters.Split('&');
            var parts = ExtractParameters(urlparts);


            // The theme book route is tested first because its name also contains
            // "ProclamationPage"; in the other order a theme book link would be looked up as a
            // book. Example: "ProclamationPage?b=42" yields {b: 42} and succeeds only if book 42
            // exists.
            if (url.Contains("ThemebookProclamationPage"))
            {
                if (parts.ContainsKey("t"))
                {
                    var themeBook = await themeBookRepository.FetchByHeftNr(parts["t"]);

                    if(themeBook != null)
                        return true;
                }
            }
            else if(url.Contains("ProclamationPage"))
            {
                if (parts.ContainsKey("b"))
                {
                    var book = await bookRepository.FetchBookByIdAsync(parts["b"]);

                    if (book != null)
                        return true;
                }
            }

            // A route of any other page, a missing key or a record that was not found ends here.
            return false;
        }

        Dictionary<string, string> ExtractParameters(string[] urlparts)
        {
            Dictionary<string, string> result = new Dictionary<string, string>();
            foreach (string part in urlparts)
			{
				// Parts without '=' are skipped. For "a=1=2" only "1" is kept as the value of "a".
				// A key repeated in the query makes Dictionary.Add throw ArgumentException.
				if (part.Contains("="))
				{
                    string[] split = part.Split('=');
                    result.Add(split[0], split[1]);
				}
			}

            return result;
		}

        string UrlParameters(string url)
        {
            // Only the segment after the first '?' is returned; any later '?' segments are
            // dropped. An empty url yields "".
            string[] split = url.Split('?');
            if (split.Count() > 1)
                return split[1];

            return "";
        }


        [RelayCommand]
        private async Task GoToBuecher()
        {
            await Shell.Current.GoToAsync("BookListPage");
        }

        [RelayCommand]
        private async Task OpenProfilePage()
		{
            await Shell.Current.GoToAsync("ProfilePage");
        }

        [RelayCommand]
        private async Task GoToThemebooks()
        {
            await Shell.Current.GoToAsync("ThemebookListPage");
        }

        [RelayCommand]
        private async Task ReadOn()
        {
            // Navigates to the stored route as it is, query included, so the target page gets the
            // same "b" or "t" value it had when the link was stored.
            await Shell.Current.GoToAsync(UserPreferences.ReadOnUrl);
        }

        [RelayCommand]
        private async Task Search()
        {
            await Shell.Current.GoToAsync("SearchPage");
        }
    }
}
