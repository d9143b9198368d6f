/*
 * Stores proclamation records keyed by their number. The first record added for a number is kept,
 * and later records with that number are ignored. Key lookup returns null for an unknown number.
 * GetProclamations and GetProclamationsKeys hand out the dictionary's own value and key
 * collections.
 */
using System.Collections.Generic;

#nullable enable
namespace lorbetro.lib;

public class ProclamationMap
{
    private readonly Dictionary<string, bdRec> map = new ();

    public void AddProclamation(bdRec proclamation)
    {
        if (!map.ContainsKey(proclamation.bdNR))
        {
            map.Add(proclamation.bdNR, proclamation);
        }
    }

    public bdRec? FetchProclamationByKey(string bdnr)
    {
        if (map.TryGetValue(bdnr, out var value))
        {
            return value;
        }

        return null;
    }

    public int Count()
    {
        return this.map.Count;
    }

    public bool Contains(string bdnr)
    {
        return map.ContainsKey(bdnr);
    }


    public IEnumerable<bdRec> GetProclamations()
    {
        return map.Values;
    }

    public IEnumerable<string> GetProclamationsKeys()
    {
        return map.Keys;
    }
}
