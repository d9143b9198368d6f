/*
 * Runs a text search through the Search service, shows the hit count for each word and the
 * proclamations matched by every non-stop word, stores the query, and opens a chosen proclamation.
 * Search first fills SearchResults. GetResultSummary then intersects the result lists of the
 * non-stop words, and each proclamation in that intersection is fetched from the repository.
 * SaveSearch then stores the query, its result list and one item per search tag. SearchId links
 * these steps: it is -1 while a search runs and holds the saved search's id afterwards, and
 * ShowProclamation passes it on during navigation.
 */
using lorbetro.lib;
using FensaLio.Entities;
using FensaLio.Repositories;
using FensaLio.Services;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using System;

namespace FensaLio.ViewModel;

public partial class SearchViewModel : ObservableObject
{
    private readonly ProclamationRepository proclamationRepository;
    private readonly SavedSearchRepository savedSearchRepository;
    /// <summary>
    /// Id of the last saved search. -1 means nothing is saved yet, and that is the value
    /// ShowProclamation sends if it is called before SaveSearch finishes.
    /// </summary>
    private int SearchId = -1;
    private readonly Search search;

    // constructor-------------------------------------------

    public SearchViewModel(ProclamationRepository _proclamationRepository, SavedSearchRepository _savedSearchRepository, Search searchService)
    {
        search = searchService;
        proclamationRepository = _proclamationRepository;
        savedSearchRepository = _savedSearchRepository;
        IsSearching = false;
    }

    // observable properties--------------------------------

    [ObservableProperty]
    string searchString;

    [ObservableProperty]
    bool isSearching;

    [ObservableProperty]
    string debug;

    [ObservableProperty]
    System.Collections.ObjectModel.ObservableCollection<SearchTag> searchResults = new();

    [ObservableProperty]
    System.Collections.ObjectModel.ObservableCollection<TProclamationElement> proclamations = new();

    // relay commands -------------------------------------

    [RelayCommand]
    async Task Search()
    {
        // Queries shorter than three characters, such as "ab", are ignored and leave the previous
        // results on screen.
        if (SearchString == null || SearchString.Length < 3)
        {
            return;
        }

        Proclamations.Clear();
        SearchResults.Clear();

        IsSearching = true;
        SearchId = -1;

        try
        {
            var searchResults = await search.SearchForAsync(SearchString);

            SearchResults.Clear();
            foreach (var result in searchResults)
            {
                SearchResults.Add(new(result.searchWord, result.searchCount, result.IsStopWord));
            }

            var liste = GetResultSummary(searchResults);
            var resultView = new System.Collections.ObjectModel.ObservableCollection<TProclamationElement>();

            foreach (string bdnr in liste.GetEnumerator())
            {
                Proclamation? proclamation = await proclamationRepository.FetchProclamationAsync(bdnr);

                resultView.Add(new TProclamationElement(proclamation.bdNR, proclamation.bdTitel, false));
            }

            // The finished collection replaces Proclamations in one assignment, so the bound view
            // gets a single property change instead of one per item.
            Proclamations = resultView;
            // Saving comes last because SaveSearch reads the now-filled SearchResults to store one
            // item per tag.
            SearchId = await this.SaveSearch(SearchString, liste.ToString());
        }
        finally
        {
            // Reset in finally so the busy flag clears even when the search or a fetch throws.
            IsSearching = false;
        }
    }

    /// <summary>
    /// Returns the numbers that appear in the result list of every non-stop word. For example,
    /// lists holding {3} and {1, 3, 7} are sorted shortest first, 3 is checked against the longer
    /// list, and the result is {3}. With no lists the result is empty. With one list, or an empty
    /// shortest list, that list is returned as it is.
    /// </summary>
    private BDNRList GetResultSummary(IEnumerable<SearchItem>allSearchItems) 
    {
        List<string> resultLists = GetListsWithResults(allSearchItems);
        if (resultLists.Count == 0) { return new BDNRList(""); }
        if (resultLists.Count == 1 || resultLists[0].Length == 0) { return new BDNRList(resultLists[0]); }

        // preparing compare lists
        // from index 1 onwards
        List<BDNRList> compareLists = new List<BDNRList>();
        for (int i = 1; i < resultLists.Count; i++) 
        {
            compareLists.Add(new BDNRList(resultLists[i]));
        }

        // intersection logic
        BDNRList intersection = new BDNRList("");
        // The shortest list is the one walked, so each of its numbers is checked against all
        // longer lists. The loop relies on GetNum taking the number off checkList through ref
        // until the string is empty.
        string checkList = resultLists[0];
        while (checkList.Length > 0) 
        {
            string checkItem = LorbeTro.GetNum(ref checkList);
            bool isContained = true;
            foreach (BDNRList liste in compareLists) 
            { 
                if(isContained && !liste.Contains(checkItem))
                {
                    isContained = false;
                }
            }
            if (isContained) { intersection.Add(checkItem); }
        }

        // return result
        return intersection;
    }

    private List<string> GetListsWithResults(IEnumerable<SearchItem> liste) 
    {
        List<string> list = new List<string>();

        foreach (SearchItem item in liste) 
        { 
            if (!item.IsStopWord) 
            {
                list.Add(item.searchResult);
            }
        }

        // Ascending by string length, so index 0 holds the shortest result string, which
        // GetResultSummary walks.
        list.Sort((string x, string y) => { return x.Length.CompareTo(y.Length); });

        return list;
    }

    /// <summary>
    /// The search row is saved first because each item row needs its Id.
    /// </summary>
    async Task<int> SaveSearch(string searchString, string resultBdnrs)
    {
        UserSavedSearch newItem = await this.savedSearchRepository.SaveSearchAsync(searchString, resultBdnrs);
        foreach (SearchTag tag in SearchResults)
        {
            await this.savedSearchRepository.SaveSearchItemAsync(newItem.Id, tag.SearchWord, tag.ResultCount, tag.IsStopWord);
        }

        return newItem.Id;
    }


    [RelayCommand]
    async Task ShowProclamation(TProclamationElement proclamation)
    {
        await Shell.Current.GoToAsync($"{nameof(Pages.SearchProclamationPage)}?s={SearchId}&bdnr={proclamation.Bdnr}");
    }

}
