/*
 * Holds proclamation numbers in insertion order without duplicates. A list keeps the order and a
 * hash set answers membership, and Add and Remove update both. The constructor takes numbers one
 * at a time from a string through LorbeTro.GetNum until the string is empty. Neighbour lookups
 * return an empty string when there is no neighbour.
 */
#nullable enable
using System;
using System.Collections.Generic;
using System.Linq;

namespace lorbetro.lib

{
    public class BDNRList
    {
        readonly List<string> liste = new();
        readonly HashSet<string> stringHashSet = new();
        public BDNRList(string bdnrlist)
        {
            if (!string.IsNullOrEmpty(bdnrlist))
            {
                var str = bdnrlist;

                while (str.Length > 0)
                {
                    // GetNum takes str by ref, and the loop relies on it shortening str on each
                    // call. Each result is trimmed, and duplicates are dropped by Add.
                    var bdnr = LorbeTro.GetNum(ref str).Trim();
                    Add(bdnr);
                }
            }
        }

        public void Add(string bdnr)
        {
            if (!stringHashSet.Contains(bdnr))
            {
                liste.Add(bdnr);
                stringHashSet.Add(bdnr);
            }
        }

        public void Remove(string bdnr)
        {
            liste.Remove(bdnr);
            stringHashSet.Remove(bdnr);
        }

        /// <summary>
        /// Returns "" for the first entry, and for an unknown number, where IndexOf gives -1.
        /// </summary>
        public string PreviousBdnr(string bdnr)
        {
            var ind = liste.IndexOf(bdnr);
            return ind > 0 ? liste.ElementAt(ind - 1) : "";
        }

        /// <summary>
        /// Returns "" for the last entry and for an unknown number.
        /// </summary>
        public string NextBdnr(string bdnr)
        {
            var ind = liste.IndexOf(bdnr);
            return ind < liste.Count - 1 && ind >= 0 ? liste.ElementAt(ind + 1) : "";
        }

        public bool Contains(string bdnr)
        {
            return stringHashSet.Contains(bdnr);
        }


        public string[] GetArray()
        {
            return liste.ToArray();
        }


        /// <summary>
        /// The enumerator is already moved onto the first element, so Current is usable at once
        /// when the list is not empty.
        /// </summary>
        public IEnumerator<string> GetStartIterator()
        {
            var enumerator = liste.GetEnumerator();
            enumerator.MoveNext();
            return enumerator;
        }

        public IEnumerable<string> GetEnumerator()
        {
            return liste.AsEnumerable();
        }

        /// <summary>
        /// Only the order changes, so the hash set needs no update.
        /// </summary>
        public void Sort()
        {
            liste.Sort();
        }

        public int Count
        {
            get { return liste.Count; }
        }

        public string this[int i] => liste[i];

        /// <summary>
        /// Joins the entries with no separator, so ["1", "23"] gives "123".
        /// </summary>
        public override string ToString()
        {
            var str = "";

            foreach (var s in liste)
            {
                str += s;
            }

            return str;
        }

        /// <summary>
        /// Index divided by count. In a list of four, the third entry gives 2/4 = 0.5 and an
        /// unknown number gives -0.25. On an empty list the result is negative infinity.
        /// </summary>
        public double GetPosition(string parameterBdnr) => (double)liste.IndexOf(parameterBdnr) / liste.Count();
    }
}
