/*
 * Holds one record keyed by tbHeftNr, with a title, a subtitle and two packed strings, tbKundgaben
 * and tbSections; tbEntries is rebuilt from these on every read. tbSections is a run of
 * "count#text#" pairs. Each count takes that many numbers off the front of tbKundgaben, then its
 * text is added as a subtitle, and any numbers left over are appended at the end. Two helpers pad
 * the leading digits of tbHeftNr to three places, one for file names and one for a canonical key.
 */
using System;
using System.Linq;

namespace lorbetro.lib
{
    public class tbRec
    {

        public string tbHeftNr { get; set; }
        public string tbTitel { get;set; }
        public string tbSubtitle { get; set; }
        public string tbKundgaben { get; set; }
        public string tbSections { get; set; }

        public string tbHeftNrCanonical
        {
            get { return GetHeftNrCanonical(); }
        }

        public string tbFileName
        {
            get { return getFileName(); }
        }

        public string tbFileNameHumanReadable
        {
            get { return getFileNameHumanReadable(); }
        }

        public TBEntryList tbEntries
        {
            get
            {
                return getSubtitleList();
            }
        }

        TLangDef fLangDef;
        public tbRec(TLangDef lang)
        {
            fLangDef = lang;
        }

        /// <summary>
        /// A value with a non-numeric start is returned as is; otherwise the leading digits are
        /// padded to three through D3 and the tail is kept. Example: "7a" gives "007a", while
        /// "1234" stays "1234" because D3 never truncates. An all-digit prefix fails to parse only
        /// when it overflows int, and that throws.
        /// </summary>
        public string GetThemeBookNumber(string HeftNr)
        {
            if (char.IsDigit(HeftNr[0]))
            {
                var numerical = string.Empty;
                int position;
                for (position = 0; position < HeftNr.Length && char.IsDigit(HeftNr[position]); position++)
                {
                    numerical += HeftNr[position];
                }
                string appendage = HeftNr.Substring(position);
                // prefix with zeros
                if (!int.TryParse(numerical, out position))
                {
                    throw new System.Exception(numerical + " ist keine gültige Ganzzahl (GenerateThemebookFileName, Heft " + HeftNr + ")");
                }
                return String.Format("{0:D3}{1}", position, appendage);


            }
            else
            {
                return HeftNr;
            }
        }

        /// <summary>
        /// Unlike GetThemeBookNumber, this pads the digits as text, so "0005" stays "0005" rather
        /// than becoming "005". A "/" splits the value: "12/3" becomes "012_3", and any further "/"
        /// in the second part also becomes "_".
        /// </summary>
        private string GetHeftNrCanonical()
        {
            var result = tbHeftNr;
            var ch = result.Substring(0, 1);
            string kw, sw = string.Empty;
            if ((ch.CompareTo("0") < 0) || (ch.CompareTo("9") > 0)) return result;
            var d = result.IndexOf('/');
            if (d == -1)
            {
                var res = result;
                // prefix with zeros until the leading digits are three, as in GetThemeBookNumber
                while (res.TakeWhile(char.IsDigit).Count()<3) res = "0" + res;
                return res.Replace('/', '_');
            }

            kw = result.Substring(0, d); sw = result.Substring(d+1);

            // prefix with zeros
            while (kw.TakeWhile(char.IsDigit).Count() < 3) kw = "0" + kw;
            return LorbeTro.fnR(kw + "_" + sw, "/", "_").Replace('/','_');

        }

        /// <summary>
        /// Example: identifier "de" and tbHeftNr "7a" give "TB_DE_007a".
        /// </summary>
        private string getFileName()
        {
            return LorbeTro.CleanUpFileName("TB_" + fLangDef.Identifier.ToUpper() + "_" + GetThemeBookNumber(tbHeftNr));
        }

        private string getFileNameHumanReadable()
        {
            return LorbeTro.CleanUpFileName(tbHeftNr + " " + tbTitel);
        }

        class PairResult
        {
            public int Data1 { get; set; }
            public string Data2 { get; set; }
        }

        /// <summary>
        /// Example: "2#Intro#0#End#" yields 2 and "Intro" and leaves "0#End#". Null comes back when
        /// no "#" is left or the count is not an int.
        /// </summary>
        private PairResult GetPair(ref string value)
        {
            // default value
            PairResult result = new PairResult();

            if (value.Contains("#"))
            {
                int data1;
                if (!int.TryParse(LorbeTro.GetSharp(ref value), out data1)) return null;
                result.Data1 = data1;

                // Without a closing "#", GetSharp takes the rest and leaves value empty.
                result.Data2 = LorbeTro.GetSharp(ref value);
            }
            else
            {
                // Handle the case when the string value does not contain "#".
                return null;
            }

            return result;
        }

        /// <summary>
        /// Example: tbSections "2#Intro#" with tbKundgaben "01820183a0184" gives proclamation
        /// entries "0182" and "0183a", then the subtitle "Intro", then the leftover "0184". Only
        /// local copies are consumed, so the fields stay unchanged between reads.
        /// </summary>
        private TBEntryList getSubtitleList()
        {
                    var list = new TBEntryList();
                    string tbSections = this.tbSections;
                    string tbKundg = this.tbKundgaben;
                    tbEntry entry;

                    while (tbSections.Length > 0)
                    {
                        var result = GetPair(ref tbSections);
                        // A malformed pair ends the walk early with the entries built so far, and
                        // any numbers not yet used are not appended.
                        if (result == null)
                        {
                            Console.WriteLine("Invalid input for GetPair function!");
                            return list;
                        }

                        // prepend proclamations
                        while (result.Data1-- > 0)
                        {
                            // The post-decrement runs this body exactly Data1 times, so a zero or
                            // negative count takes no numbers.
                            var val = LorbeTro.GetNum(ref tbKundg);
                            entry = new tbEntry(TTbEntry.tbProclamationType, val);
                            list.AddEntry(entry);
                        }
                        // append remaining subtitle
                        if (result.Data2.Length > 0) 
                        { 
                            entry = new tbEntry(TTbEntry.tbSubtitleType, result.Data2);
                            list.AddEntry(entry);
                        }
                    }

                    // add rest of proclamations
                    while (tbKundg.Length > 0)
                    {
                        var val = LorbeTro.GetNum(ref tbKundg);
                        entry = new tbEntry(TTbEntry.tbProclamationType, val);
                        list.AddEntry(entry);
                    }

                    return list;
        }
    }
}
