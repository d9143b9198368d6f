/*
 * Defines per-language settings and a static table of them, with lookup by identifier and filters
 * on the Active flag. Each definition holds a two-letter identifier, a numeric code, a date
 * pattern, native and English names, a flag image file name and twelve month names. The container
 * scans the table in declaration order. Lookup ignores case and returns the first match or null.
 * The two list methods copy active entries into a new list, and one of them leaves out a given
 * identifier. TBDLanguage selects its language through the lookup and reads month names and the
 * date pattern from the result.
 */
using System;
using System.Collections.Generic;

#nullable enable
namespace lorbetro.lib
{
    /// <summary>
    /// Plain settings record. The string properties start as null! and get their values from the
    /// object initializers in the table below.
    /// </summary>
    public class TLangDef
    {
        /// <summary>
        /// Every identifier in the table is upper case. GetActiveLanguageListExcept depends on
        /// that, because it compares exactly against the upper-cased argument.
        /// </summary>
        public string Identifier { get; set; } = null!;
        /// <summary>
        /// Only active entries appear in the two list methods, but GetLanguageByIdentifier also
        /// returns inactive ones, so TBDLanguage can still select them.
        /// </summary>
        public bool Active { get; set; }
        /// <summary>
        /// Passed through unchanged as TBDLanguage.Code.
        /// </summary>
        public ushort Code { get; set; }
        /// <summary>
        /// Passed through as TBDLanguage.DateString. Entries combine d, MMMM and yyyy with
        /// language-specific literal text, such as "d de MMMM yyyy" for ES.
        /// </summary>
        public string DateString { get; set; } = null!;
        public string LangName { get; set; } = null!;
        public string LangNameEng { get; set; } = null!;
        /// <summary>
        /// Image file name for the language. TBDLanguage does not read it.
        /// </summary>
        public string LangFlag { get; set; } = null!;
        /// <summary>
        /// The default array has twelve null slots. Each table entry replaces it with twelve names,
        /// January first, and GetMonthName indexes it with month - 1.
        /// </summary>
        public string[] Monate { get; set; } = new string[12];

    }
    /// <summary>
    /// Has only static members. The table is shared, and lookups return its TLangDef objects by
    /// reference, so changing a returned object changes it for every later caller.
    /// </summary>
    public class TLangDefContainer
    {
        /// <summary>
        /// Equals the number of entries in LanguagesDefined, eighteen.
        /// </summary>
        private const int NUM_LANGUAGES = 18;
        /// <summary>
        /// Declaration order sets the order of the lists returned below. If two entries shared an
        /// identifier, it would also decide which one GetLanguageByIdentifier returns. Ten of the
        /// eighteen entries are active.
        /// </summary>
        private static TLangDef[] LanguagesDefined =
        {
            new TLangDef
            {
                // German comes first and is active. Its "d. MMMM yyyy" pattern is shared by most
                // entries, while EN and ES use their own patterns.
                Identifier = "DE",
                Active = true,
                Code = 1031,
                DateString = "d. MMMM yyyy",
                LangName = "Deutsch",
                LangNameEng = "German",
                LangFlag = "fgermany.png",
                Monate = new[]
                {
                    "Januar", "Februar", "März", "April", "Mai", "Juni",
                    "Juli", "August", "September", "Oktober", "November", "Dezember"
                }
            },
            new TLangDef
            {
                Identifier = "EN",
                Active = true,
                Code = 2057,
                DateString = "MMMM d* yyyy",
                LangName = "English",
                LangNameEng = "English",
                LangFlag = "fuk.png",
                Monate = new[]
                {
                    "January", "February", "March", "April", "May", "June",
                    "July", "August", "September", "October", "November", "December"
                }
            },
            new TLangDef
            {
                Identifier = "NL",
                Active = true,
                Code = 1043,
                DateString = "d. MMMM yyyy",
                LangName = "Nederlands",
                LangNameEng = "Dutch",
                LangFlag = "fnetherlands.png",
                Monate = new[]
                {
                    "januari", "februari", "maart", "april", "mei", "juni",
                    "juli", "augustus", "september", "oktober", "november", "december"
                }
            },
            new TLangDef
            {
                Identifier = "ES",
                Active = true,
                Code = 1034,
                DateString = "d de MMMM yyyy",
                LangName = "Español",
                LangNameEng = "Spanish",
                LangFlag = "fspain.png",
                Monate = new[]
                {
                    "enero", "febrero", "marzo", "abril", "mayo", "junio",
                    "julio", "agosto", "septiembre", "octubre", "noviembre", "diciembre"
                }
            },
            new TLangDef
            {
                Identifier = "IT",
                Active = true,
                Code = 1040,
                DateString = "d. MMMM yyyy",
                LangName = "Italiano",
                LangNameEng = "Italian",
                LangFlag = "fitaly.png",
                Monate = new[]
                {
                    "gennaio", "febbraio", "marzo", "aprile", "maggio", "giugno",
                    "luglio", "agosto", "settembre", "ottobre", "novembre", "dicembre"
                }
            },
            new TLangDef
            {
                Identifier = "RU",
                Active = false,
                Code = 1049,
                DateString = "d. MMMM yyyy",
                LangName = "Русский",
                LangNameEng = "Russian",
                LangFlag = "frussia.png",
                Monate = new[]
                {
                    "январь", "февраль", "март", "апрель", "май", "июнь",
                    "июль", "август", "сентябрь", "октябрь", "ноябрь", "декабрь"
                }
            },
            new TLangDef
            {
                Identifier = "FR",
                Active = true,
                Code = 1036,
                DateString = "d. MMMM yyyy",
                LangName = "Français",
                LangNameEng = "French",
                LangFlag = "ffrance.png",
                Monate = new[]
                {
                    "janvier", "février", "mars", "avril", "mai", "juin",
                    "juillet", "août", "septembre", "octobre", "novembre", "décembre"
                }
            },
            new TLangDef
            {
                Identifier = "HR",
                Active = true,
                Code = 1050,
                DateString = "d. MMMM yyyy",
                LangName = "Hrvatski",
                LangNameEng = "Croatian",
                LangFlag = "fcroatia.png",
                Monate = new[]
                {
                    "siječanj", "veljača", "ožujak", "travanj", "svibanj", "lipanj",
                    "srpanj", "kolovoz", "rujan", "listopad", "studeni", "prosinac"
                }
            },
            new TLangDef
            {
                Identifier = "RO",
                Active = false,
                Code = 1048,
                DateString = "d. MMMM yyyy",
                LangName = "Română",
                LangNameEng = "Romanian",
                LangFlag = "fromania.png",
                Monate = new[]
                {
                    "ianuarie", "februarie", "martie", "aprilie", "mai", "iunie",
                    "iulie", "august", "septembrie", "octombrie", "noiembrie", "decembrie"
                }
            },
            new TLangDef
            {
                Identifier = "HU",
                Active = false,
                Code = 1038,
                DateString = "d. MMMM yyyy",
                LangName = "Magyar",
                LangNameEng = "Hungarian",
                LangFlag = "fhungary.png",
                Monate = new[]
                {
                    "január", "február", "március", "április", "május", "június",
                    "július", "augusztus", "szeptember", "október", "november", "december"
                }
            },
            new TLangDef
            {
                Identifier = "PL",
                Active = false,
                Code = 1045,
                DateString = "d. MMMM yyyy",
                LangName = "Polski",
                LangNameEng = "Polish",
                LangFlag = "fpoland.png",
                Monate = new[]
                {
                    "styczeń", "luty", "marzec", "kwiecień", "maj", "czerwiec",
                    "lipiec", "sierpień", "wrzesień", "październik", "listopad", "grudzień"
                }
            },
            new TLangDef
            {
                Identifier = "EL",
                Active = false,
                Code = 1032,
                DateString = "d. MMMM yyyy",
                LangName = "Ελληνικά",
                LangNameEng = "Greek",
                LangFlag = "fgreece.png",
                Monate = new[]
                {
                    "Ιανουάριος", "Φεβρουάριος", "Μάρτιος", "Απρίλιος", "Μάιος", "Ιούνιος",
                    "Ιούλιος", "Αύγουστος", "Σεπτέμβριος", "Οκτώβριος", "Νοέμβριος", "Δεκέμβριος"
                }
            },
            new TLangDef
            {
                Identifier = "KO",
                Active = true,
                Code = 1042,
                DateString = "d. MMMM yyyy",
                LangName = "한국어",
                LangNameEng = "Korean",
                LangFlag = "fsouthkorea.png",
                Monate = new[]
                {
                    "1월", "2월", "3월", "4월", "5월", "6월",
                    "7월", "8월", "9월", "10월", "11월", "12월"
                }
            },
            new TLangDef
            {
                Identifier = "DA",
                Active = false,
                Code = 1030,
                DateString = "d. MMMM yyyy",
                LangName = "Dansk",
                LangNameEng = "Danish",
                LangFlag = "fdenmark.png",
                Monate = new[]
                {
                    "januar", "februar", "marts", "april", "maj", "juni",
                    "juli", "august", "september", "oktober", "november", "december"
                }
            },
            new TLangDef
            {
                Identifier = "SK",
                Active = true,
                Code = 1051,
                DateString = "d. MMMM yyyy",
                LangName = "Slovenčina",
                LangNameEng = "Slovakian",
                LangFlag = "fslovakia.png",
                Monate = new[]
                {
                    "január", "február", "marec", "apríl", "máj", "jún",
                    "júl", "august", "september", "október", "november", "december"
                }
            },
            new TLangDef
            {
                Identifier = "SL",
                Active = true,
                Code = 1060,
                DateString = "d. MMMM yyyy",
                LangName = "Slovenščina",
                LangNameEng = "Slovenian",
                LangFlag = "fslovenia.png",
                Monate = new[]
                {
                    "januar", "februar", "marec", "april", "maj", "junij",
                    "julij", "avgust", "september", "oktober", "november", "december"
                }
            },
            new TLangDef
            {
                Identifier = "MK",
                Active = false,
                Code = 1071,
                DateString = "d. MMMM yyyy",
                LangName = "Македонски",
                LangNameEng = "Macedonian",
                LangFlag = "fmacedonia.png",
                Monate = new[]
                {
                    "јануари", "февруари", "март", "април", "мај", "јуни",
                    "јули", "август", "септември", "октомври", "ноември", "декември"
                }
            },
            new TLangDef
            {
                Identifier = "PT",
                Active = false,
                Code = 2070,
                DateString = "d. MMMM yyyy",
                LangName = "Português",
                LangNameEng = "Portuguese",
                LangFlag = "fportugal.png",
                Monate = new[]
                {
                    "janeiro", "fevereiro", "março", "abril", "maio", "junho",
                    "julho", "agosto", "setembro", "outubro", "novembro", "dezembro"
                }
            }
        };


        /// <summary>
        /// Linear scan over the table. "de", "De" and "DE" all find the German entry. An unknown
        /// identifier gives null, which makes TBDLanguage.SelectLanguage throw.
        /// </summary>
        public static TLangDef? GetLanguageByIdentifier(string identifier)
        {
            foreach (var langDef in LanguagesDefined)
            {
                // OrdinalIgnoreCase compares character by character, independent of the current
                // culture.
                if (langDef.Identifier.Equals(identifier, StringComparison.OrdinalIgnoreCase))
                {
                    return langDef;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns a new list on each call, currently the ten active entries in table order: DE,
        /// EN, NL, ES, IT, FR, HR, KO, SK, SL.
        /// </summary>
        public static List<TLangDef> GetActiveLanguageList()
        {
            // A fresh list, so callers may add or remove items without touching the table, though
            // the TLangDef objects inside are shared.
            var langDefs = new List<TLangDef>();

            foreach (var langDef in LanguagesDefined)
            {
                if (langDef.Active)
                {
                    langDefs.Add(langDef);
                }
            }
            return langDefs;
        }


        /// <summary>
        /// langId is upper-cased before the exact comparison, so "en" removes English and leaves
        /// nine entries. An identifier that is unknown or inactive leaves all ten. langId must not
        /// be null, since ToUpper is called on it.
        /// </summary>
        public static List<TLangDef> GetActiveLanguageListExcept(string langId)
        {
            var langDefs = new List<TLangDef>();

            foreach (var langDef in LanguagesDefined)
            {
                // ToUpper runs again for every entry. The comparison is ordinal, so only identical
                // upper-case text is excluded.
                if (langDef.Active && langDef.Identifier != langId.ToUpper())
                {
                    langDefs.Add(langDef);
                }
            }
            return langDefs;
        }

    }
}
