/*
 * Holds one record with a number, a title, a Kundgabe text and a date, tied to a TLangDef that
 * supplies the date pattern and month names. Setters clean input as it arrives: tags are stripped
 * and spaces trimmed, and the date is parsed from a fixed dd.MM.yyyy form. Getters derive the rest
 * on each read: bdBuch maps the number onto a label through fixed ranges, and bdDatum renders the
 * stored date with the language's pattern.
 */
using lorbetro.lib;
using System;
using System.Linq;

namespace lorbetro.lib
{
    public class bdRec
    {
        /// <summary>
        /// Must be non-null before bdDatum is read, since formatting reads its DateString and
        /// Monate.
        /// </summary>
        protected TLangDef LangDef;
        protected string fbdNR;
        public string bdNR
        {
            get
            {
                return fbdNR;
            }
            set
            {
                // Here tags are stripped before trimming, whereas the other setters trim first. So
                // "<b> 12 </b>" becomes "12" as a number but " 12 " as a title.
                fbdNR = LorbeTro.StripHtml(value).Trim();
            }

        }

        protected string fbdTitel;
        public string bdTitel
        {
            get
            {
                return fbdTitel;
            }
            set
            {
                fbdTitel = LorbeTro.StripHtml(value.Trim());
            }
        }

        protected string fbdKundgabe;
        public string bdKundgabe
        {
            get
            {
                return fbdKundgabe;
            }
            set
            {
                fbdKundgabe = LorbeTro.StripHtml(value.Trim());
            }
        }

        /// <summary>
        /// Computed from bdNR on each read; there is no setter.
        /// </summary>
        public string bdBuch
        {
            get {  return getBookNumber(); }
        }
        protected DateTime fbdDatum;
        public string bdDatum
        {
            get
            {
               return formatLocalDate();
            }
            set
            {
                // ParseExact with the invariant culture throws FormatException for any other
                // shape; until this is set, fbdDatum holds default(DateTime).
                fbdDatum = DateTime.ParseExact(value, "dd.MM.yyyy", System.Globalization.CultureInfo.InvariantCulture);
            }
        }
        public bdRec(TLangDef langDef)
        {
            LangDef = langDef;
        }

        /// <summary>
        /// The number is parsed as an int, so leading zeros are ignored: "0182" gives 182 and the
        /// label "5/6". Ranges are tested top to bottom and the first match wins. A value in no
        /// range, such as 500, or a non-numeric number yields "invalid".
        /// </summary>
        public string getBookNumber() 
        {
            if (!Int32.TryParse(bdNR, out var nr)) return ("invalid");
            if ((nr >= 182 && nr <= 260)) return ("5/6");
            if ((nr >= 323 && nr <= 376)) return ("8");
            if ((nr >= 377 && nr <= 442)) return ("9");
            if ((nr >= 443 && nr <= 495)) return ("10");
            if ((nr >= 543 && nr <= 585)) return ("12");
            if ((nr >= 586 && nr <= 636)) return ("13");
            if ((nr >= 637 && nr <= 683)) return ("14");
            if ((nr >= 684 && nr <= 751)) return ("15");
            if ((nr >= 752 && nr <= 800)) return ("16");
            if ((nr >= 801 && nr <= 876)) return ("17");
            if ((nr >= 877 && nr <= 984)) return ("18");
            if ((nr >= 985 && nr <= 1062)) return ("19");
            if ((nr >= 1063 && nr <= 1168)) return ("20");
            if ((nr >= 1353 && nr <= 1442)) return ("23");
            if ((nr >= 1443 && nr <= 1519)) return ("24");
            if ((nr >= 1520 && nr <= 1623)) return ("25");
            if ((nr >= 1735 && nr <= 1834)) return ("27");
            if ((nr >= 1835 && nr <= 1969)) return ("28");
            if ((nr >= 2020 && nr <= 2133)) return ("30");
            if ((nr >= 2134 && nr <= 2274)) return ("31");
            if ((nr >= 2275 && nr <= 2419)) return ("32");
            if ((nr >= 2420 && nr <= 2576)) return ("33");
            if ((nr >= 2733 && nr <= 2776)) return ("34-36");
            if ((nr >= 2777 && nr <= 2932)) return ("37");
            if ((nr >= 3126 && nr <= 3179)) return ("41");
            if ((nr >= 3180 && nr <= 3275)) return ("42");
            if ((nr >= 3276 && nr <= 3355)) return ("43");
            if ((nr >= 3356 && nr <= 3452)) return ("44");
            if ((nr >= 3453 && nr <= 3578)) return ("45");
            if ((nr >= 3579 && nr <= 3686)) return ("46");
            if ((nr >= 3687 && nr <= 3768)) return ("47");
            if ((nr >= 3769 && nr <= 3821)) return ("48");
            if ((nr >= 3901 && nr <= 4052)) return ("49");
            if ((nr >= 4053 && nr <= 4176)) return ("50");
            if ((nr >= 4287 && nr <= 4419)) return ("51");
            if ((nr >= 4420 && nr <= 4547)) return ("52");
            if ((nr >= 4548 && nr <= 4679)) return ("53");
            if ((nr >= 4680 && nr <= 4803)) return ("54");
            if ((nr >= 4804 && nr <= 4913)) return ("55");
            if ((nr >= 4914 && nr <= 5021)) return ("56");
            if ((nr >= 5022 && nr <= 5135)) return ("57");
            if ((nr >= 5136 && nr <= 5294)) return ("58");
            if ((nr >= 5295 && nr <= 5404)) return ("59");
            if ((nr >= 5405 && nr <= 5509)) return ("60");
            if ((nr >= 5510 && nr <= 5608)) return ("61");
            if ((nr >= 5609 && nr <= 5758)) return ("62");
            if ((nr >= 5759 && nr <= 5858)) return ("63");
            if ((nr >= 5859 && nr <= 5962)) return ("64");
            if ((nr >= 5963 && nr <= 6077)) return ("65");
            if ((nr >= 6078 && nr <= 6188)) return ("66");
            if ((nr >= 6189 && nr <= 6284)) return ("67");
            if ((nr >= 6285 && nr <= 6422)) return ("68");
            if ((nr >= 6423 && nr <= 6504)) return ("69");
            if ((nr >= 6505 && nr <= 6589)) return ("70");
            if ((nr >= 6590 && nr <= 6672)) return ("71");
            if ((nr >= 6673 && nr <= 6794)) return ("72");
            if ((nr >= 6795 && nr <= 6867)) return ("73");
            if ((nr >= 6868 && nr <= 6999)) return ("74");
            if ((nr >= 7000 && nr <= 7101)) return ("75");
            if ((nr >= 7102 && nr <= 7245)) return ("76");
            if ((nr >= 7246 && nr <= 7327)) return ("77");
            if ((nr >= 7328 && nr <= 7461)) return ("78");
            if ((nr >= 7462 && nr <= 7548)) return ("79");
            if ((nr >= 7549 && nr <= 7672)) return ("80");
            if ((nr >= 7672 && nr <= 7797)) return ("81");
            if ((nr >= 7798 && nr <= 7911)) return ("82");
            if ((nr >= 7912 && nr <= 7986)) return ("83");
            if ((nr >= 7987 && nr <= 8040)) return ("84");
            if ((nr >= 8041 && nr <= 8108)) return ("85");
            if ((nr >= 8109 && nr <= 8219)) return ("86");
            if ((nr >= 8220 && nr <= 8324)) return ("87");
            if ((nr >= 8325 && nr <= 8424)) return ("88");
            if ((nr >= 8425 && nr <= 8521)) return ("89");
            if ((nr >= 8522 && nr <= 8624)) return ("90");
            if ((nr >= 8625 && nr <= 8718)) return ("91");
            if ((nr >= 8719 && nr <= 8811)) return ("92");
            if ((nr >= 8812 && nr <= 8928)) return ("93");
            if ((nr >= 8929 && nr <= 9030)) return ("94");
            return ("invalid");
        }



        /// <summary>
        /// Uses LangDef.DateString, so the output follows the language passed to the constructor.
        /// </summary>
        public string formatLocalDate()
        {
            return FormatDate(fbdDatum, LangDef.DateString);
        }
        /// <summary>
        /// Tokens are filled in order: "*" becomes the English suffix, then only the first "d",
        /// "MMMM" and "yyyy" are replaced. The day has no leading zero, and the month name is taken
        /// zero-based from LangDef.Monate. Replacing "d" before the month name keeps a "d" inside
        /// that name from being hit. Example: "MMMM d*, yyyy" on day 2 becomes "MMMM dnd, yyyy",
        /// then "MMMM 2nd, yyyy", before month and year are filled.
        /// </summary>
        public string FormatDate(DateTime date, string format)
        {
            if (format.Contains("*"))
            {
                // change it to English modifiers (1st, 2nd, 3rd and 4th)
                format = format.Replace("*", GetEnglishNumeration(date.Day));
            }

            return LorbeTro.fnR(
                LorbeTro.fnR(
                    LorbeTro.fnR(format, "d", date.Day.ToString()),
                    "MMMM", LangDef.Monate[date.Month - 1]),
                "yyyy", date.Year.ToString());

        }

        /// <summary>
        /// Days 11 to 13 end in 1 to 3 yet take "th"; otherwise the last digit decides, so 21 gives
        /// "st", 22 "nd" and 23 "rd".
        /// </summary>
        private string GetEnglishNumeration(int day)
        {
            if (day == 11 || day == 12 || day == 13) return "th"; // Special cases for "11th", "12th", "13th"
            switch (day % 10)
            {
                case 1: return "st"; // 1st
                case 2: return "nd"; // 2nd
                case 3: return "rd"; // 3rd
                default: return "th"; // 4th, 5th, ..., 10th, etc.
            }
        }
    }
}
