/*
 * Lists the proclamations of one theme book grouped under its subtitles, and keeps the reader's
 * position highlighted and scrolled into view. Navigation hands in the book number and an optional
 * starting item. Initialize loads the book, builds the groups through the proclamation cache,
 * picks the item to highlight and scrolls. Selecting an item stores it as the last one opened and
 * navigates to the proclamation page. When the appearing command runs, the list is rebuilt if a
 * different book was opened meanwhile, and the saved reading position is highlighted again.
 */
using FensaLio.Entities;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using FensaLio_Database_Creator.Entities;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui.Controls;
using FensaLio.Repositories;
using FensaLio.Services;
using LocalizationResourceManager.Maui;

namespace FensaLio.ViewModel;
    
public partial class ThemebookViewModel : ObservableObject, IQueryAttributable
{
    // Data
    readonly ThemeBookRepository themeBookRepository;
    readonly ProclamationRepository proclamationRepository;
    readonly ReadingPositionRepository readingPositionRepository;
    private string ParameterBook;
    private string ParameterBdnr;
    private ThemeBook themeBook;
    private EntityCache cache;
    private ILocalizationResourceManager loc;

    [ObservableProperty]
    public ObservableCollection<TThemebookElementGroup> themebookElements;

    [ObservableProperty]
    string themeBookTitle;
    [ObservableProperty]
    string themeBookNumber;
    [ObservableProperty]
    private bool isLoading;
    [ObservableProperty]
    private double progress;
    public CollectionView collectionView;

    public ThemebookViewModel(
        ThemeBookRepository trepo, 
        ProclamationRepository prepo, 
        ReadingPositionRepository rrepo,
        EntityCache ec,
        ILocalizationResourceManager loc)
    {
        themebookElements = new ObservableCollection<TThemebookElementGroup>();
        proclamationRepository = prepo;
        themeBookRepository = trepo;
        readingPositionRepository = rrepo;
        cache = ec;
        this.loc = loc;
    }

    /// <summary>
    /// Only the first set of query attributes is taken and later calls are ignored. The first book
    /// and starting item stay in force until the appearing command switches the book.
    /// </summary>
    private bool QueryAttributesApplied = false;
    public void ApplyQueryAttributes(IDictionary<string, object> query)
    {
        if (!QueryAttributesApplied)
        {
            ParameterBook = "";
            ParameterBdnr = "";
            if (query.ContainsKey("t"))
            {
                ParameterBook = query["t"].ToString();
            }
            else
            {
                throw new ArgumentException("ThemebookViewModel::ApplyQueryAttributes: t parameter with HeftId required");
            }
            if (query.ContainsKey("bdnr"))
            {
                ParameterBdnr = query["bdnr"].ToString();
            }
            else
            {
                ParameterBdnr = "";
            }
            QueryAttributesApplied = true;
        }
    }

    [RelayCommand]
    public async Task Initialize()
    {
        IsLoading = true;
        this.themeBook = await LoadThemebook(ParameterBook);
        ThemebookElements = await CreateObservableCollection();
        // The starting item is chosen in this order: the bdnr from the query, then the saved
        // reading position for this book, then the first item of the first group.
        if (ParameterBdnr == "")
        {
            var readingPosition = await readingPositionRepository.FetchReadingPosition(EDocumentType.Themebook, themeBook.HeftNr);
            if (readingPosition != null)
            {
                ParameterBdnr = readingPosition.Position;
            }
            else
            {
                var firstgroup = ThemebookElements[0];
                ParameterBdnr = firstgroup.First().Bdnr;
            }
        }
        Highlight(ParameterBdnr);
        IsLoading = false;
        // Scrolling targets the last item opened from any theme book, not the item just
        // highlighted. The view therefore stays where it is if that item is not in this book.
        await ScrollToGroupWithItem(UserPreferences.LastThemeBookBdnr);
    }


    /// <summary>
    /// Subtitle items close the group being built and start a new one. Items before the first
    /// subtitle fall into a group with an empty title, and a subtitle with no items after it is
    /// dropped. For example, S:A, P:1, P:2, S:B, S:C, P:3 gives the groups A (1, 2) and C (3).
    /// </summary>
    private async Task<ObservableCollection<TThemebookElementGroup>> CreateObservableCollection()
    {
        var itemList = await LoadThemebookItems(this.themeBook);
        ObservableCollection<TThemebookElementGroup> groups = new ObservableCollection<TThemebookElementGroup>();

        string currentSubtitle = "";
        List<TThemebookElement> currentElements = new List<TThemebookElement>();

        var items = itemList.GetEnumerator();
        while (items.MoveNext())
        {
            if (items.Current.Type == ElementType.tbSubtitleType)
            {
                // Close off previous group
                if (currentElements.Count() > 0)
                {
                    groups.Add(new
                        TThemebookElementGroup(currentSubtitle, currentElements));
                    // Create new group
                    currentElements = new List<TThemebookElement>();
                }
                // Set new title
                currentSubtitle = items.Current.Value;
            }
            else
            {
                // Each proclamation comes from the cache, which asks the repository for a single
                // entry whenever that entry is not yet held.
                var proclamation = await cache.Load(items.Current.Value);
                if (proclamation == null)
                {
                    throw new ArgumentException("ThemebookViewModel::Initialize: Proclamation not found");
                }
                currentElements.Add(new TThemebookElement()
                {
                    Bdnr = proclamation.bdNR,
                    Title = proclamation.bdTitel,
                    IsHighlighted = false
                });
            }
        }
        if (currentElements.Count() > 0)
        { groups.Add(new TThemebookElementGroup(currentSubtitle, currentElements)); }

        return groups;
    }


    /// <summary>
    /// Prefetch all additional (secondary) but necessary information while gui thread is waiting.
    /// </summary>
    private async Task PrefetchProclamations(IEnumerable<ThemeBookItem> itemList)
    {
        lorbetro.lib.BDNRList bdnrList = new("");
        foreach (var Item in itemList)
        {
            if (Item.Type == ElementType.tbProclamationType)
            {
                if(!cache.Contains(Item.Value))
                { bdnrList.Add(Item.Value); }
            }
        }
        // Only ids missing from the cache are collected, so the repository is asked once for the
        // whole batch. The cache's list Add then skips any id that is already present.
        if (bdnrList.Count > 0)
        {
            var proclamationsArray = await proclamationRepository.FetchProclamationsAsync(bdnrList);
            cache.Add(proclamationsArray);
        }
    }


    private async Task<IEnumerable<ThemeBookItem>> LoadThemebookItems(ThemeBook themeBook)
    {
        var sectionsForThemebook = await themeBookRepository.FetchSectionsForThemebook(themeBook);

        // A null or empty section list becomes an exception here rather than an empty page.
        if (sectionsForThemebook == null || sectionsForThemebook.Count() == 0)
        {
            throw new ArgumentException("ThemebookViewModel::Initialize: Themebook has no items");
        }
        return sectionsForThemebook;
    }


    private async Task<ThemeBook> LoadThemebook(string HeftNr)
    {
        var themeBook = await themeBookRepository.FetchByHeftNr(HeftNr);
        if (themeBook == null)
        {
            throw new ArgumentException("ThemebookViewModel::LoadThemebook: Themebook " + HeftNr + " not found");
        }
        ThemeBookTitle = themeBook.Titel;
        // The localized text is a format string that takes the book number as its placeholder.
        ThemeBookNumber = string.Format(loc.GetValue("ThemebookPage_Book"), themeBook.HeftNr);
        return themeBook;
    }


    [RelayCommand]
    public async Task ShowThemebookElement(object Parameter)
    {
        // Shell bug?
        if (Parameter is not TThemebookElement)
        {
            await Application.Current.MainPage.DisplayAlert("ShowThemebookElement", Parameter.GetType().ToString(), "OK");
        }
        string bdnr = ((TThemebookElement)Parameter).Bdnr;
        // The chosen item and its book are stored as the last ones opened. OnAppearing later
        // compares the stored book with the current one to detect a change of book.
        UserPreferences.LastThemeBookBdnr = bdnr;
        UserPreferences.LastThemeBook = this.themeBook.HeftNr;
        Highlight(bdnr);
        await Shell.Current.GoToAsync($"ThemebookProclamationPage?t={this.themeBook.HeftNr}&bdnr={bdnr}");
    }


    public async Task ScrollToGroupWithItem(string bdnr)
    {
        for (int i = 0; i < themebookElements.Count; i++)
        {
            var themebookElementGroup = themebookElements[i];
            for (int j = 0; j < themebookElementGroup.Count; j++)
            {
                var currentElement = themebookElementGroup[j];
                // An item matches on either its number or its title. ScrollTo receives item index
                // 0 and group index i, so the view centres the start of the matching group without
                // animation. Nothing scrolls when no item matches.
                if (currentElement.Bdnr == bdnr || currentElement.Title == bdnr)
                {
                    // collectionView must be assigned by the page before this runs.
                    collectionView.ScrollTo(0, i, ScrollToPosition.Center, false);
                    return;
                }
            }
        }
    }


    public void Highlight(string bdnr)
    { 
        foreach (TThemebookElementGroup group in themebookElements)
        {
            foreach (TThemebookElement item in group)
            {
                // Every item is rewritten, so the previous highlight is cleared in the same pass.
                item.IsHighlighted = (item.Bdnr == bdnr);
            }
        }
    }


    [RelayCommand]
    private async Task OnAppearing()
    {
        // Before Initialize has loaded a book this does nothing.
        if (themeBook != null)
        {
            // If another book was opened since, for example from elsewhere in the app, the whole
            // list is rebuilt for that book. Run through the command, so the Loaded event that
            // follows finds it running and does not load the list a second time.
            if (ParameterBook != UserPreferences.LastThemeBook)
            {
                ParameterBook = UserPreferences.LastThemeBook;
                await InitializeCommand.ExecuteAsync(null);
            }

            // Unlike Initialize, this does not consult the query bdnr. The saved reading position
            // is used, with the first item as the fallback.
            var readingPosition = await readingPositionRepository.FetchReadingPosition(EDocumentType.Themebook, themeBook.HeftNr);
            if (readingPosition != null)
            {
                ParameterBdnr = readingPosition.Position;
            }
            else
            {
                var firstgroup = ThemebookElements[0];
                ParameterBdnr = firstgroup.First().Bdnr;
            }

            Highlight(ParameterBdnr);
            await ScrollToGroupWithItem(ParameterBdnr);
        }
    }


    [RelayCommand]
    private async Task ReadOn()
    {
        // Nothing happens when no reading position has been saved for this book.
        var readingPosition = await readingPositionRepository.FetchReadingPosition(EDocumentType.Themebook, themeBook.HeftNr);
        if (readingPosition != null)
        {
            await Shell.Current.GoToAsync($"ThemebookProclamationPage?t={themeBook.HeftNr}&bdnr={readingPosition.Position}");
        }
    }
}
