/*
 * Keeps tbEntry items in the order they were added; GetEntries hands out the list itself, not a
 * copy.
 */
using System.Collections.Generic;

namespace lorbetro.lib
{
    public class TBEntryList
    {
        private List<tbEntry> entries = new List<tbEntry>();
        public void AddEntry(tbEntry entry)
        {
            entries.Add(entry);
        }

        public IEnumerable<tbEntry> GetEntries()
        {
            return entries;
        }

    }
}
