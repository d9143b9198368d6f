/*
 * Holds a search word with its result count and picks the tag's background and font colours from
 * whether it is a stop word and whether it found anything.
 */
namespace FensaLio.ViewModel
{
    public class SearchTag
    {
        public string SearchWord { get; set; }
        /// <summary>
        /// Appends the count in parentheses only when it is nonzero, e.g. "Licht" with 3 results
        /// gives "Licht (3)", while 0 results shows the bare word.
        /// </summary>
        public string SearchWordWithCount { get {
                if(ResultCount == 0) { return SearchWord; }
                return SearchWord + " (" + ResultCount.ToString() + ")";
            } }
        public string BackgroundColor { get; set; }
        public string FontColor { get; set; }
        public bool IsStopWord { get; set; }
        public int ResultCount { get; set; }

        public SearchTag(string sw, int rc, bool isStopword = false)
        {
            SearchWord = sw;
            ResultCount = rc;
            // The stop word check comes first, so a stop word is red even when it has results;
            // IsStopWord is set only here and stays false otherwise.
            if(isStopword)
            {
                BackgroundColor = "Red";
                FontColor = "White";
                IsStopWord = true;
            } 
            else if(rc == 0)
            {
                BackgroundColor = "Yellow";
                FontColor = "Black";
            } else
            {
                BackgroundColor = "Green";
                FontColor = "White";
            }
        }
    }
}
