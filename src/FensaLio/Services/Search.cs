/*
 * Splits a query into words and looks each one up. SearchForAsync reloads the stop-word list,
 * splits on spaces and builds one SearchItem per word, in input order. Stop words get an empty
 * result and IsStopWord. Other words get the BDNRList string fetched from SearchWordRepository for
 * the uppercased word, with IsEmpty set when that list has no entries. SearchItem counts its hits
 * lazily from that string.
 */
using lorbetro.lib;
using FensaLio.Entities;
using FensaLio.Repositories;

namespace FensaLio.Services;

public class SearchItem
{
    /// <summary>
    /// -1 means not yet counted. The getter caches the first result, so later changes to
    /// searchResult don't update searchCount.
    /// </summary>
    private int _searchCount = -1;

    public string searchWord { get; set; }

    public string searchResult { get; set; }

    public bool IsStopWord { get; set; }

    public bool IsEmpty { get; set; }

    public int searchCount
    {
        get {
            if (_searchCount < 0)
            {
                string localResult = this.searchResult;
                _searchCount = 0;
                // Each LorbeTro.GetNum call works on localResult through ref, and counting stops
                // once three characters or fewer remain. An empty result, as stop words get,
                // counts 0.
                while (localResult.Length>3)
                {
                    LorbeTro.GetNum(ref localResult);
                    _searchCount++;
                }
            }
            return _searchCount;
        }
    }

    public SearchItem(string searchWord, string searchResult, bool isStopWord = false, bool isEmpty = false)
    {
        this.searchWord = searchWord;
        this.searchResult = searchResult;
        this.IsStopWord = isStopWord;
        this.IsEmpty = isEmpty;
    }

}

public class Search
{
    private readonly StopWordRepository stopWordRepository;
    private readonly SearchWordRepository searchWordRepository;
    private List<string> StopWordList;

    /* public */
    public Search(StopWordRepository stopWordRepository, SearchWordRepository searchWordRepository)
    {
        this.stopWordRepository = stopWordRepository;
        this.searchWordRepository = searchWordRepository;
    }

    public async Task<List<SearchItem>> SearchForAsync(string searchString)
    {
        // Stop words are fetched again on every search, and the private SearchItem method needs
        // this list to be loaded first.
        await LoadStopWords();
        List<SearchItem> searchResult = new List<SearchItem>();
        string[] searchWords = SplitSearchWords(searchString);
        foreach (var item in searchWords)
        {
            searchResult.Add(await SearchItem(item));
        }
        return searchResult;
    }


    /* private */
    private async Task LoadStopWords()
    {
        StopWordList = new List<string>();
        IEnumerable<StopWord> stopWords = await this.stopWordRepository.FetchAllAsync();
        foreach (StopWord word in stopWords)
        {
            StopWordList.Add(word.Word);
        }
    }

    private async Task<SearchItem> SearchItem(string searchString)
    {
        // Only the query word is uppercased, so it matches only stop words that are stored in
        // uppercase.
        if (StopWordList.Contains(searchString.ToUpper()))
        {
            return new SearchItem(searchString, "", isStopWord: true);
        }
        BDNRList results = new BDNRList(await this.searchWordRepository.FetchBdnrsForSearchWord(searchString.ToUpper()));
        return new SearchItem(searchString, results.ToString()) { IsEmpty = results.Count == 0 }; 
    }

    private string[] SplitSearchWords(string searchString)
    {
        // Only spaces separate words. "a  b" splits to "a", "", "b" and the empty piece is
        // dropped. Tabs stay inside words, and an empty query yields no items.
        string[] splittedSearchWords = searchString.Split(' ');
        List<string> searchWords = new List<string>();
        foreach (var item in splittedSearchWords)
        {
            if (item.Length>0)
            {
                searchWords.Add(item);
            }
        }
        return searchWords.ToArray();
    }
}
