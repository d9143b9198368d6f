/*
 * Pairs a TTbEntry kind with its string, as the entry list in tbRec builds them.
 */
using lorbetro.lib;

namespace lorbetro.lib
{
    public class tbEntry
    {
        public TTbEntry eType { get; set; }
        public string eBdnr { get; set; }
        public tbEntry(TTbEntry type, string stringdata)
        {
            eType = type;
            eBdnr = stringdata;
        }
    }
}
