/*
 * Lists the theme booklets from the repository, highlights and scrolls to the one last opened, and
 * opens a booklet when it is tapped. Initialize builds TThemebook wrappers, reads
 * UserPreferences.LastThemeBook and uses the page's collectionView to scroll. ClickBook updates
 * that preference before navigating, and OnAppearing and Highlight bring the IsHighlighted flags
 * back in line with it. Only IsHighlighted raises change notifications, so it is the one property
 * the view sees change after a booklet is created.
 */
using FensaLio.Repositories;
using FensaLio.Services;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using LocalizationResourceManager.Maui;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace FensaLio.ViewModel;

/// <summary>
/// View wrapper for one booklet; the other properties are set once in Initialize and send no
/// notifications.
/// </summary>
public class TThemebook : INotifyPropertyChanged
{
    private bool isHighlighted;

    public event PropertyChangedEventHandler? PropertyChanged;

    public string Identifier { get; set; }
    public string Title { get; set; }
    public string Subtitle { get; set; }
    public bool HasSubtitle { get; set; }

    public bool IsHighlighted
    {
        get => this.isHighlighted;
        set
        {
            if (this.isHighlighted != value)
            {
                this.isHighlighted = value;
                PropertyChanged?.Invoke(this, new(nameof(IsHighlighted)));
            }
        }
    }
}

public partial class ThemebookListViewModel : ObservableObject
{
    private readonly LocalizationResourceManager.Maui.ILocalizationResourceManager localizationManager;
    private ThemeBookRepository themebookRepository;

    /// <summary>
    /// Set from outside. Initialize calls ScrollTo on it whenever a stored booklet id exists and
    /// the list is not empty, so it must be assigned before that.
    /// </summary>
    public CollectionView collectionView;


    // constructor-------------------------------------------

    public ThemebookListViewModel(ThemeBookRepository trepo, ILocalizationResourceManager loc)
    {
        Themebooks = new();
        themebookRepository = trepo;
        localizationManager = loc;
    }

    // observable properties--------------------------------

    [ObservableProperty]
    public ObservableCollection<TThemebook> themebooks;

    // relay commands----------------------------------------

    [RelayCommand]
    public async Task Initialize()
    {
        // Built separately and assigned once, so the view receives one Themebooks change rather
        // than one per booklet.
        var tempCollection = new ObservableCollection<TThemebook>();

        var items = await themebookRepository.FetchAll();

        foreach (FensaLio_Database_Creator.Entities.ThemeBook item in items)
        {
            // HasSubtitle is false for a null or empty subtitle, such as "", and true otherwise.
            TThemebook themebook = new()
            {
                Identifier = item.HeftNr,
                Title = item.Titel,
                Subtitle = item.Subtitle,
                HasSubtitle = !String.IsNullOrEmpty(item.Subtitle)
            };
            tempCollection.Add(themebook);
        }

        this.Themebooks = tempCollection;

        // scroll to last selected Themebook
        string lastThemebookId = UserPreferences.LastThemeBook;
        // An empty preference, or an empty list, means there is no scrolling and no highlight.
        if (lastThemebookId != "" && Themebooks.Count > 0)
        {
            TThemebook? lastThemebook = Themebooks.FirstOrDefault(b => b.Identifier == lastThemebookId);
            // A stored id that no longer matches any booklet falls back to the first booklet and
            // is written back.
            if (lastThemebook == null)
            {
                lastThemebook = Themebooks[0];
                lastThemebookId = lastThemebook.Identifier;
                UserPreferences.LastThemeBook = lastThemebookId;
            }
            lastThemebook.IsHighlighted = true;
            // ScrollTo is called here with a position in the list, so the item's index is looked
            // up first.
            int bookindex = this.Themebooks.IndexOf(lastThemebook);
            if (bookindex >= 0)
            {
                collectionView.ScrollTo(bookindex, position: ScrollToPosition.Center, animate: false);
            }
        }
        // Runs even when nothing was stored and sets each flag to whether its Identifier equals
        // the id, so only booklets with a matching Identifier stay highlighted.
        Highlight(lastThemebookId);
    }

    [RelayCommand]
    public void OnAppearing()
    {
        // Re-reads the preference on each call, so the highlight follows any booklet chosen since
        // Initialize.
        string lastThemebookId = UserPreferences.LastThemeBook;
        Highlight(lastThemebookId);

    }

    [RelayCommand]
    public async Task ClickBook(TThemebook parameter)
    {
        string prevThemebookId = UserPreferences.LastThemeBook;
        UserPreferences.LastThemeBook = parameter.Identifier;

        // Choosing a different booklet clears the remembered proclamation number, so a stored
        // number only applies within the booklet it came from.
        if (prevThemebookId != parameter.Identifier)
        {
            // forget last selected bdnr
            UserPreferences.LastThemeBookBdnr = "";
        }
        // Highlighted before navigating, so the list already shows the new choice on return.
        Highlight(parameter.Identifier);
        await Shell.Current.GoToAsync("ThemebookPage?t=" + parameter.Identifier);
    }

    public void Highlight(string themebookId)
    {
        if (this.Themebooks is not null)
        {
            foreach (TThemebook book in this.Themebooks)
            {
                // Also clears the flag on every other booklet, so at most the booklets with this
                // id remain highlighted.
                book.IsHighlighted = (book.Identifier == themebookId);
            }
        }
    }
}
