/*
 * Drives the themebook reading page. Shell passes a themebook number and an optional proclamation
 * number as query parameters. Initialize loads the themebook's mixed list of subtitle and
 * proclamation items, and LoadProclamation fills the bound properties for the selected
 * proclamation. Next and previous numbers come from positions in that item list, skipping one
 * subtitle. At either end of a themebook, the user is asked whether to continue in the adjacent
 * one. ApplyQueryAttributes must run before Initialize, and Initialize before any navigation,
 * because they set ParameterThemebook, themeBook and themeBookItems.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using Microsoft.Maui.Controls;
using CommunityToolkit.Mvvm.Input;
using FensaLio.Repositories;
using FensaLio.Services;
using FensaLio_Database_Creator.Entities;
using System.Diagnostics.CodeAnalysis;
using FensaLio.Entities;
using LocalizationResourceManager.Maui;
using Microsoft.Maui.Controls.Internals;
using System.ComponentModel.Design;
using System.Collections.Generic;
using lorbetro.lib;

namespace FensaLio.ViewModel;

public partial class ThemebookProclamationViewModel : ObservableObject, IQueryAttributable, IProgressCallback
{

    private readonly ProclamationRepository proclamationRepository;
    private readonly ThemeBookRepository themeBookRepository;
    private readonly TranslatorRepository translatorRepository;
    private readonly ReadingPositionRepository readingPositionRepository;
    private EntityCache cache;
    private readonly ILocalizationResourceManager loc;

    /// <summary>
    /// Navigation rewrites these before each reload; LoadProclamation reads ParameterBdnr, and the
    /// position helpers look it up in themeBookItems.
    /// </summary>
    private string ParameterThemebook;
    private string ParameterBdnr;

    private ThemeBook themeBook;
    /// <summary>
    /// Mixed sequence of subtitle (tbSubtitleType) and proclamation entries; position lookups compare
    /// against Value, so a subtitle whose Value equals a bdnr would match first.
    /// </summary>
    private IEnumerable<ThemeBookItem> themeBookItems;

    private TLangDef LangDef;

    // Properties for binding our view to this ViewModel
    [ObservableProperty]
    private string bdNr;
    
    [ObservableProperty]
    private string bdTitel;
    
    [ObservableProperty]
    private string bdKundgabeHtml;
    
    [ObservableProperty]
    private string bdNext;
    
    [ObservableProperty]
    private string bdPrev;
    
    [ObservableProperty]
    private string bdTranslator;
    
    [ObservableProperty]
    private string bdDatumUndBuch;
    
    /// <summary>
    /// Holds the strings "true" or "false" rather than bools, derived in LoadProclamation from
    /// whether BdPrev or BdNext is empty.
    /// </summary>
    [ObservableProperty]
    private string firstInList;

    [ObservableProperty]
    private string lastInList;

    /// <summary>
    /// Fraction set through OnProgress by UpdateProgressBar.
    /// </summary>
    [ObservableProperty]
    double progress;

    // theme
    [ObservableProperty]
    IAppTheme appTheme;

    public ThemebookProclamationViewModel(ThemeBookRepository trepo, ProclamationRepository prepo, TranslatorRepository trrepo, ReadingPositionRepository rrepo, EntityCache ec, LocalizationResourceManager.Maui.ILocalizationResourceManager loc)
    {

        themeBookRepository = trepo;
        proclamationRepository = prepo;
        translatorRepository = trrepo;
        readingPositionRepository = rrepo;
        cache = ec;
        this.loc = loc;

        AppTheme = new BaseTheme();

        // The language is read once at construction, so a later preference change does not alter
        // date formatting in this instance.
        LangDef = TLangDefContainer.GetLanguageByIdentifier(UserPreferences.Language);

    }

    public void ApplyQueryAttributes(IDictionary<string, object> query)
    {
        // Both parameters are reset first so values from an earlier navigation don't linger; an
        // empty ParameterBdnr later means "resume from the saved position".
        this.ParameterThemebook = "";
        this.ParameterBdnr = "";

        if (query.ContainsKey("t")) // Syntax for URL parameterization in Maui Shell = ?<parameter name>=<parameter value>
        {
            this.ParameterThemebook = query["t"].ToString();
        }
        else
        {
            throw new ArgumentNullException("ThemebookProclamationViewModel::ApplyQueryAttributes t is a required parameter");            
        }
        if (query.ContainsKey("bdnr"))
        {
            this.ParameterBdnr = query["bdnr"].ToString();
        }
    }

    [RelayCommand]
    public async Task Initialize()
    {
        this.themeBook = await this.themeBookRepository.FetchByHeftNr(this.ParameterThemebook);
        if (this.themeBook == null)
        {
            throw new ArgumentException("Themebook not found in database");
        }

        // load content
        this.themeBookItems = await this.themeBookRepository.FetchSectionsForThemebook(this.themeBook);
        // An empty item list navigates back one page and leaves the bound properties unchanged.
        if (this.themeBookItems == null || this.themeBookItems.Count() == 0)
        {
            await Shell.Current.GoToAsync("..");
            return;
        }

        // Resume order is the explicit bdnr, then the stored reading position, then the first
        // proclamation item; First() throws if the items hold only subtitles.
        if (this.ParameterBdnr == "")
        {
            var readingPosition = await readingPositionRepository.FetchReadingPosition(EDocumentType.Themebook, this.themeBook.HeftNr);

            if (readingPosition != null)
            {
                this.ParameterBdnr = readingPosition.Position;
            }
            else
            {
                this.ParameterBdnr = this.themeBookItems.Where(i => i.Type == ElementType.tbProclamationType).First().Value;    // default to first proclamation
            }
        }

        // update page with selected bookmark
        await LoadProclamation();

        // update progress bar
        this.UpdateProgressBar();
    }

    /// <summary>
    /// Fetches the proclamation, derives its neighbours, renders HTML with the directly preceding
    /// subtitle, then persists the position both in the repository and in UserPreferences.
    /// </summary>
    public async Task LoadProclamation()
    {
        // update page with selected bookmark
        Proclamation proclamation = await proclamationRepository.FetchProclamationAsync(this.ParameterBdnr);

        if (proclamation == null)
        {
            throw new ArgumentNullException("Cannot load proclamation " + this.ParameterBdnr + " from database");
        }

        this.BdNr = proclamation.bdNR;
        this.BdTitel = proclamation.bdTitel;
        this.BdNext = this.CalcNextBdnr(proclamation.bdNR);
        this.BdPrev = this.CalcPreviousBdnr(proclamation.bdNR);
        // At the first proclamation BdPrev is "", so FirstInList becomes "true"; LastInList
        // follows BdNext the same way.
        this.FirstInList = this.BdPrev == "" ? "true": "false";
        this.LastInList = this.BdNext == "" ? "true" : "false";

        var translator = await translatorRepository.FetchByIdAsync(proclamation.bdTranslatorId);
        this.BdTranslator = String.Format(this.loc.GetValue("ProclamationPage_Label_TranslatedBy", translator.TranslatorName));

        var subtitle = this.FetchSubtitleFromPreviousThemebookItemsElement();

        this.BdKundgabeHtml = await new ProclamationToHtmlConverter(proclamation, subtitle).ToHtml();

        var bookname = proclamation.getBookNumber();
        var date = proclamation.FormatDate(this.LangDef);
        this.BdDatumUndBuch = String.Format(this.loc.GetValue("ProclamationPage_Label_Origin", date, bookname));

        // update currently selected bookmark
        await this.readingPositionRepository.UpdateReadingPosition(EDocumentType.Themebook, this.themeBook.HeftNr, this.ParameterBdnr);
        
        // remember proclamation on which user has stopped
        UserPreferences.ReadOnUrl = $"{nameof(FensaLio.Pages.ThemebookProclamationPage)}?t={themeBook.HeftNr}&bdnr={this.ParameterBdnr}";
    }

    /// <summary>
    /// Returns the subtitle only if the item directly before the current proclamation is a
    /// subtitle. For items [S1, P1, P2], P1 gives S1 and P2 gives "". An unknown bdnr yields -1,
    /// which becomes -2, so "" is returned.
    /// </summary>
    public string FetchSubtitleFromPreviousThemebookItemsElement()
    {
        var currentIndex = this.themeBookItems.ToList().FindIndex(i => i.Value == this.ParameterBdnr);
        
        currentIndex--;
        
        if (currentIndex >= 0 )
        {
            ThemeBookItem element = this.themeBookItems.ElementAt(currentIndex);
            if (element.Type == ElementType.tbSubtitleType)
            {
                return element.Value;
            }
        }
        return "";
    }

    /// <summary>
    /// Steps forward from bdnr's index, skipping at most one subtitle. For [S1, P1, S2, P2], P1 is
    /// at 1; index 2 is a subtitle, so index 3 returns P2. The last item returns "". An unknown
    /// bdnr starts at -1 and returns the first item, or the item after a leading subtitle.
    /// </summary>
    public string CalcNextBdnr(string bdnr)
    {
        var currentIndex = this.themeBookItems.ToList().FindIndex(i => i.Value == bdnr);

        currentIndex++;
        if (currentIndex < this.themeBookItems.Count())
        {
            if (this.themeBookItems.ElementAt(currentIndex).Type == ElementType.tbSubtitleType)
            {
                // skip subtitle
                currentIndex++;
            }

            if (currentIndex < this.themeBookItems.Count())
            {
                return this.themeBookItems.ElementAt(currentIndex).Value;
            }
        }
        return "";
    }

    /// <summary>
    /// Mirror of CalcNextBdnr. For [S1, P1, S2, P2], P2 at 3 skips S2 and returns P1. P1 at 1 skips
    /// S1 to reach -1 and returns "". An unknown bdnr goes from -1 to -2 and returns "".
    /// </summary>
    public string CalcPreviousBdnr(string bdnr)
    {
        var currentIndex = this.themeBookItems.ToList().FindIndex(i => i.Value == bdnr);
        currentIndex--;
        if (currentIndex >= 0)
        {
            if (this.themeBookItems.ElementAt(currentIndex).Type == ElementType.tbSubtitleType)
            {
                // skip subtitle
                currentIndex--;
            }
            if (currentIndex >= 0)
            {
                return this.themeBookItems.ElementAt(currentIndex).Value;
            }
        }
        return "";
    }

    /// <summary>
    /// Order follows whatever FetchAll returns. The result is null when the current themebook is
    /// last; if the current number is not found, the index -1 becomes 0 and the first themebook is
    /// returned.
    /// </summary>
    private async Task<ThemeBook> CalcNextThemebook()
    {
        // switch to next theme book
        IEnumerable<ThemeBook> allThemebooks = await this.themeBookRepository.FetchAll();
        List<ThemeBook> list = allThemebooks.ToList();
        var currentIndex = list.FindIndex(i => i.HeftNr == this.ParameterThemebook);
        currentIndex++;
        if (currentIndex < allThemebooks.Count())
        {
            return list[currentIndex];
        }
        return null;

    }

    /// <summary>
    /// Returns "" when the themebook has no items; First() throws if items exist but none is a
    /// proclamation.
    /// </summary>
    private async Task<string> FirstBdnrInThemebook(ThemeBook themeBook)
    {
        // first proclamation of the theme book
        IEnumerable<ThemeBookItem> all = await this.themeBookRepository.FetchSectionsForThemebook(themeBook);
        if (all == null || all.Count() == 0)
        {            
            return "";
        }
        return all.Where(i => i.Type == ElementType.tbProclamationType).First().Value;
    }

    /// <summary>
    /// Returns null when the current themebook is first or not found (index -1 becomes -2).
    /// </summary>
    private async Task<ThemeBook> CalcPreviousThemebook()
    {
        // switch to previous theme book
        IEnumerable<ThemeBook> allThemebooks = await this.themeBookRepository.FetchAll();
        List<ThemeBook> list = allThemebooks.ToList();
        var currentIndex = list.FindIndex(i => i.HeftNr == this.ParameterThemebook);
        currentIndex--;
        if (currentIndex >= 0)
        {
            return list[currentIndex];
        }
        return null;

    }

    private async Task<string> LastBdnrInThemebook(ThemeBook themeBook)
    {
        // last proclamation of the theme book
        IEnumerable<ThemeBookItem> all = await this.themeBookRepository.FetchSectionsForThemebook(themeBook);
        if (all == null || all.Count() == 0 )
        {
            return "";
        }
        return all.Where(i => i.Type == ElementType.tbProclamationType).Last().Value;
    }



    /// <summary>
    /// Divides the index by the count of all items, subtitles included. For [S1, P1, S2, P2] at P2
    /// this gives 3/4 = 0.75, and the value never reaches 1. An unknown bdnr gives a negative
    /// fraction.
    /// </summary>
    public void UpdateProgressBar()
    {
        var currentIndex = this.themeBookItems.ToList().FindIndex(i => i.Value == this.ParameterBdnr);

        this.OnProgress((double)currentIndex / this.themeBookItems.Count());
    }

    [RelayCommand]
    public async Task NavigateNext()
    {
        // navigate to next proclamation
        if (this.BdNext != "")
        {
            // A non-empty BdNext stays within the current themebook; an empty one means its end
            // was reached.
            this.ParameterBdnr = this.BdNext;

            //save bookmark 
            UserPreferences.LastThemeBookBdnr = this.ParameterBdnr;

            await this.LoadProclamation();  // load the next proclamation

            // update progress bar
            this.UpdateProgressBar();

        }
        else
        {
            // switch to next theme book
            ThemeBook nextThemeBook = await this.CalcNextThemebook();

            if (nextThemeBook != null)
            {
                // ask user what he wants
                string title = this.loc.GetValue("MainMenu_Label_ReadOn");
                string message = this.loc.GetValue("ThemebookProclamationPage_ReadOn_EndMessage") + "\n\n" + nextThemeBook.HeftNr + " " + nextThemeBook.Titel;
                string yes = this.loc.GetValue("Label_ButtonYes");
                string no = this.loc.GetValue("Label_ButtonNo");

                // DisplayAlert resolves to true when the yes button is chosen; declining leaves
                // the page as it is.
                bool answer = await Shell.Current.DisplayAlert(title, message, yes, no);

                if (answer)
                {
                    //save bookmark 
                    UserPreferences.LastThemeBook = nextThemeBook.HeftNr;

                    var nextBdnr = await this.FirstBdnrInThemebook(nextThemeBook);

                    // update currently selected bookmark
                    await this.readingPositionRepository.UpdateReadingPosition(EDocumentType.Themebook, nextThemeBook.HeftNr, nextBdnr);

                    await SwitchThemebook(nextThemeBook, nextBdnr);                               
                }
            }
        }
    }

    /// <summary>
    /// Resets both parameters and reruns Initialize, which reloads themeBook and themeBookItems
    /// before loading bdnr and recomputing progress.
    /// </summary>
    private async Task SwitchThemebook(ThemeBook newThemeBook, string bdnr)
    {
        this.ParameterThemebook = newThemeBook.HeftNr;
        this.ParameterBdnr = bdnr;      

        //save bookmark 
        UserPreferences.LastThemeBook = this.ParameterThemebook;
        await this.Initialize();        // load the given proclamation of the new theme book
    }

    [RelayCommand]
    public async Task NavigatePrevious()
    {
        // navigate to previous proclamation
        if (this.BdPrev != "")
        {
            // Mirrors NavigateNext; an empty BdPrev means the start of the themebook was reached.
            this.ParameterBdnr = this.BdPrev;

            //save bookmark 
            UserPreferences.LastThemeBookBdnr = this.ParameterBdnr;

            await this.LoadProclamation();  // load the previous proclamation

            // update progress bar
            this.UpdateProgressBar();

        }
        else
        {
            // switch to previous theme book
            ThemeBook prevThemeBook = await this.CalcPreviousThemebook();

            if (prevThemeBook != null)
            {
                // ask user what he wants
                string title = this.loc.GetValue("MainMenu_Label_ReadOn");
                string message = this.loc.GetValue("ThemebookProclamationPage_ReadOn_StartMessage") + "\n\n" + prevThemeBook.HeftNr + " " + prevThemeBook.Titel;
                string yes = this.loc.GetValue("Label_ButtonYes");
                string no = this.loc.GetValue("Label_ButtonNo");

                bool answer = await Shell.Current.DisplayAlert(title, message, yes, no);

                if (answer)
                {
                    // switch to previous theme book
                    //save bookmark 
                    UserPreferences.LastThemeBook = prevThemeBook.HeftNr;

                    // Entering the previous themebook from its end starts at its last
                    // proclamation.
                    var lastBdnr = await this.LastBdnrInThemebook(prevThemeBook);

                    // update currently selected bookmark
                    await this.readingPositionRepository.UpdateReadingPosition(EDocumentType.Themebook, prevThemeBook.HeftNr, lastBdnr);

                    await SwitchThemebook(prevThemeBook, lastBdnr);
                }
            }
        }
    }

    #region IProgressCallback implementation
    /// <summary>
    /// Setting the generated Progress property raises its change notification for the bound
    /// progress bar.
    /// </summary>
    public void OnProgress(double progress)
    {
        this.Progress = progress;
    }

    /// <summary>
    /// Label updates are ignored; only the progress value is shown.
    /// </summary>
    public void OnSetLabel(string label)
    {
    }

    #endregion
}
