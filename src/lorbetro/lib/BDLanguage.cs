/*
 * Wraps one language definition and loads that language's tab-separated data files from
 * Constants.DIR_DATA: proclamations from bd.<ID>.tab and theme booklets from themen.<ID>.tab.
 * Proclamation loading always goes through a selector. LoadProclamations asks the selector how
 * many records to take and whether each number is wanted. The public FetchProclamations overloads
 * pick the all-selector or the list-selector, or first build a number list from a page digit. The
 * translator and the theme booklet map are built on first request and kept in fields for later
 * calls.
 */
#nullable enable
using System;
using System.IO;
using System.Linq;

namespace lorbetro.lib
{
    /// <summary>
    /// Lets LoadProclamations decide, per proclamation number, whether to keep a line and when to
    /// stop reading early.
    /// </summary>
    public interface IProclamationBaseSelector
    {
        bool Include(string bdnr);
        int ProclamationsToLoad();
    }

    public class ProclamationBaseSelector : IProclamationBaseSelector
    {
        public virtual bool Include(string bdnr)
        {
            throw new System.NotImplementedException();
        }

        public virtual int ProclamationsToLoad()
        {
            throw new System.NotImplementedException();
        }
    }

    /// <summary>
    /// Keeps every number, and Int32.MaxValue as the quota means the read loop ends only at the end
    /// of the file.
    /// </summary>
    public class ProclamationAllSelector : ProclamationBaseSelector
    {
        public override bool Include(string bdnr) => true;
        public override int ProclamationsToLoad() => Int32.MaxValue;
    }

    /// <summary>
    /// Keeps only numbers found in the list. The quota equals the list size, so after that many
    /// included lines the loop stops without reading the rest of the file.
    /// </summary>
    public class ProclamationListSelector : ProclamationBaseSelector
    {
        private  BDNRList ProclamationList { get; }
        public ProclamationListSelector (BDNRList proclamationList)
        {
            ProclamationList = proclamationList ?? throw new ArgumentNullException(nameof(proclamationList));
        }

        public override bool Include(string bdnr) => ProclamationList.Contains(bdnr);
        public override int ProclamationsToLoad() => ProclamationList.Count;
    }

    public class TBDLanguage
    {
        private TLangDef? FLangDef;
        private BDTranslator? FTranslator;
        private ThemeBookMap? fThemebooks;


        /// <summary>
        /// Throws at construction for an unknown identifier, so the FLangDef! dereferences below
        /// always find a definition.
        /// </summary>
        public TBDLanguage(string languageSelector)
        {
            SelectLanguage(languageSelector);
        }

        /// <summary>
        /// The lookup ignores case. On failure the exception is thrown before the assignment, so
        /// any earlier definition stays in place.
        /// </summary>
        public void SelectLanguage(string languageSelector)
        {
            TLangDef? langDef = TLangDefContainer.GetLanguageByIdentifier(languageSelector);
            if (langDef == null)
            {
                throw new Exception("Sprache " + languageSelector + " ist undefiniert!");
            }

            FLangDef = langDef;
        }

        public string Identifier
        {
            get { return FLangDef!.Identifier; }
        }

        public bool Active
        {
            get { return FLangDef!.Active; }
        }

        public ushort Code
        {
            get { return FLangDef!.Code; }
        }

        public string DateString
        {
            get { return FLangDef!.DateString; }
        }


        // Name englisch
        public string LangNameEng
        {
            get { return FLangDef!.LangNameEng; }
        }

        // Name in der Landessprache
        public string LangName
        {
            get { return FLangDef!.LangName; }
        }

        /// <summary>
        /// Constant, and independent of the selected language.
        /// </summary>
        public bool IsUnicode
        {
            get { return true; }
        }

        // Monatsname
        public string GetMonthName(int month)
        {
            // Months are 1-based: 1 maps to Monate[0] and 12 to Monate[11].
            if (month < 1 || month > 12)
            {
                throw new ArgumentException("GetMonthName(): Monat Nr. " + month.ToString() +
                                            " außerhalb des erlaubten Bereichs");
            }

            return FLangDef!.Monate[month - 1];
        }

        /// <summary>
        /// Built on the first call from the definition current at that moment, then returned
        /// unchanged on every later call, even after SelectLanguage.
        /// </summary>
        public BDTranslator GetTranslator()
        {
            return FTranslator ?? (FTranslator = new BDTranslator(FLangDef!));
        }

        /// <summary>
        /// Counts lines that are not blank after trimming. Unlike LoadProclamations, it neither
        /// checks for a tab nor applies a selector.
        /// </summary>
        public int GetTranslatedProclamationsCount()
        {
            // For identifier "de" this is DIR_DATA\bd.DE.tab, since the identifier is upper-cased
            // and joined with a fixed backslash.
            var fileName = $"{Constants.DIR_DATA}\\bd.{FLangDef!.Identifier.ToUpper()}.tab";
            var count = 0;

            using (var reader = new StreamReader(fileName))
            {
                while (!reader.EndOfStream)
                {
                    var line = reader.ReadLine();
                    if (line != null && line.Trim().Length > 0)
                    {
                        count++;
                    }
                }
            }

            return count;
        }

        /// <summary>
        /// Each line is number, title and optional text, separated by tabs. Lines with fewer than
        /// two fields are skipped, and reading ends at end of file or when the selector's quota
        /// reaches zero.
        /// </summary>
        private ProclamationMap LoadProclamations(IProclamationBaseSelector selector)
        {
            int toLoad = selector.ProclamationsToLoad();

            var fileName = $"{Constants.DIR_DATA}\\bd.{FLangDef!.Identifier.ToUpper()}.tab";

            ProclamationMap map = new ProclamationMap();
            using (var reader = new StreamReader(fileName))
            {
                while (!reader.EndOfStream && toLoad > 0)
                {
                    var line = reader.ReadLine();
                    // ReadLine yields null only at end of stream, which the loop condition already
                    // excludes.
                    var tabInd = line!.Split('\t');
                    if (tabInd.Length > 1)
                    {
                        var bdNr = tabInd[0];
                        if( selector.Include(bdNr))
                        {
                            bdRec newRecord = new bdRec(FLangDef!);
                            newRecord.bdNR = bdNr;
                            newRecord.bdTitel = tabInd[1];
                            // A line without the text field gives an empty text.
                            newRecord.bdKundgabe = tabInd.Length > 2 ? tabInd[2] : "";
                            map.AddProclamation(newRecord);
                            // Every included line uses up the quota, even a repeated number that
                            // AddProclamation then ignores.
                            --toLoad;
                        }
                    }
                }
            }

            return map;
        }

        public ProclamationMap FetchProclamations()
        {
            var selector = new ProclamationAllSelector();
            return LoadProclamations(selector);
        }

        public ProclamationMap FetchProclamations(BDNRList liste)
        {
            var selector = new ProclamationListSelector(liste);
            return LoadProclamations(selector);
        }

        public ProclamationMap FetchProclamations(int page)
        {
            // Only pages 1 to 9 are valid, and any other page gives an empty map without reading a
            // file.
            if (page < 1 || page > 9)
            {
                return new ProclamationMap();
            }

            BDNRList liste = new BDNRList("");
            var dates = LorbeTro.GetBdDates();
            // Takes every date key starting with the page digit. For page 3 that means "3", "30"
            // and "312" alike, and the list drops duplicates.
            dates.Keys.Where(key => key.StartsWith(page.ToString())).ToList().ForEach(key => liste.Add(key));
            return FetchProclamations(liste);
        }

        /// <summary>
        /// Loads the whole file, then keeps records whose bdBuch equals bookno exactly.
        /// </summary>
        public ProclamationMap FetchProclamations(string bookno)
        {
            var all = FetchProclamations();
            var map = new ProclamationMap();
            foreach (var pr in all.GetProclamations())
            {
                if (pr.bdBuch == bookno)
                {
                    map.AddProclamation(pr);
                }
            }

            return map;
        }

        /// <summary>
        /// Splits all records into near-equal books of at most about 500. For 1234 records,
        /// numBooks = 1234/500+1 = 3 and everyN1 = 1234/3+1 = 412. Book 1 gets records 0–411, book
        /// 2 gets 412–823, and book 3 gets 824–1233, which is 410 records. Order follows the map's
        /// enumeration.
        /// </summary>
        public ProclamationMap Fetch500Proclamations(int bookno)
        {
            var all = FetchProclamations();
            var everyN = all.Count();
            var numBooks = everyN / 500 + 1;
            var everyN1 = everyN / numBooks + 1;

            ProclamationMap map = new ProclamationMap();

            if (bookno < 1 || bookno > numBooks)
            {
                return map;
            }

            // The first MoveNext places the enumerator on record 0. The skip loop then advances it
            // by everyN1 for each earlier book.
            using var iterator = all.GetProclamations().GetEnumerator();
            iterator.MoveNext();
            if (bookno > 1)
            {
                for (var j = 0; j < everyN1 * (bookno - 1); j++)
                {
                    iterator.MoveNext();
                }
            }

            for (var j = 0; j < everyN1; j++)
            {
                // Positions past the last record carry no record and are skipped, which shortens
                // the final book.
                if (iterator.Current != null)
                {
                    map.AddProclamation(iterator.Current);
                }

                iterator.MoveNext();
            }

            return map;
        }

        public ThemeBookMap FetchThemebooks()
        {
            // Loaded from file once and reused on every later call.
            return fThemebooks ?? (fThemebooks = LoadThemebooks());
        }

        /// <summary>
        /// Any malformed line aborts the whole load with an exception naming the file and the
        /// 1-based line number.
        /// </summary>
        private ThemeBookMap LoadThemebooks()
        {
            var fileName = $"{Constants.DIR_DATA}\\themen.{FLangDef!.Identifier.ToUpper()}.tab";

            ThemeBookMap map = new ThemeBookMap();
            var lineNo = 0;
            using (var reader = new StreamReader(fileName))
            {
                while (!reader.EndOfStream)
                {
                    var line = reader.ReadLine();
                    lineNo++;
                    var tabInd = line!.Split('\t');
                    // The five fields are booklet number, title, subtitle, proclamation list and
                    // sections, each trimmed before storing.
                    if (tabInd.Length == 5)
                    {
                        tbRec newRecord = new tbRec(FLangDef!);
                        newRecord.tbHeftNr = tabInd[0].Trim();
                        newRecord.tbTitel = tabInd[1].Trim();
                        newRecord.tbSubtitle = tabInd[2].Trim();
                        newRecord.tbKundgaben = tabInd[3].Trim();
                        newRecord.tbSections = tabInd[4].Trim();
                        map.AddThemeBook(newRecord);
                    }
                    else if (tabInd.Length != 0)
                    {
                        // Any line that does not split into exactly five fields ends here. That
                        // includes a blank line, because splitting it yields one empty field.
                        throw new Exception($"LoadThemebooks(): Fehler in Themenheft-Datei {fileName}: Zeile {lineNo} mit '{tabInd[0]}'");
                    }
                    else
                    {
                        throw new Exception($"LoadThemebooks(): Fehler in Datei {fileName} Zeile {lineNo}: Jede Zeile muss aus genau 5 durch Tabulatoren getrennten Feldern bestehen.");
                    }
                }
            }

            return map;
        }
    }
}
