using System.Collections.Generic;


namespace lorbetro.lib
{
    /// <summary>
    /// Booklets keyed by tbHeftNr, the same key used for lookup.
    /// </summary>
    public class ThemeBookMap
    {
        private Dictionary<string, tbRec> map = new Dictionary<string, tbRec>();

        // Adds a Thematic Book object to the map
        public void AddThemeBook(tbRec themeBook)
        {
            // Dictionary.Add throws on a repeated booklet number, so every booklet number has to
            // be unique.
            map.Add(themeBook.tbHeftNr, themeBook);
        }

        // Fetches a Thematic Book object by its key
        public tbRec FetchThemeBookByKey(string bdnr)
        {
            tbRec result;
            // An unknown key gives null instead of throwing.
            return map.TryGetValue(bdnr, out result) ? result : null;
        }

        // To fetch all Thematic Books
        public IEnumerable<tbRec> GetAllThemeBooks()
        {
            return map.Values;
        }

        public int Count()
        {
            return map.Count;
        }

    }
}
