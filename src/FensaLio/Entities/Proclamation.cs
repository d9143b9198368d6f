/*
 * Maps rows of the "proclamations" table and adds two values derived from a row. getBookNumber
 * turns the bd number string into a book label: it strips one trailing letter, parses the digits
 * and matches them against fixed inclusive ranges, returning "invalid" when nothing fits.
 * FormatDate turns the created date into text using a language definition's date template and
 * month names. Any "*" in that template is first filled with the English ordinal suffix that
 * GetEnglishNumeration picks for the day.
 */
using lorbetro.lib;
using SQLite;

namespace FensaLio.Entities;

[Table("proclamations")]
public class Proclamation
{
    [PrimaryKey, AutoIncrement, Column("uid")]
    public int Id{get; set;}
    /// <summary>
    /// At most five characters, so a value is a number of up to four digits with an optional
    /// letter, or five digits; getBookNumber expects it to be non-empty.
    /// </summary>
    [MaxLength(5), Column("bdnr"), Indexed]
    public string bdNR { get; set; }

    [MaxLength(255), Column("title")]
    public string bdTitel { get; set; }

    [MaxLength(65535), Column("proclamation")]
    public string bdKundgabe { get; set; }

    [Column("created")]
    public DateTime bdDatum { get; set; }

    [Column("bdnrnext")]
    public string bdNext { get; set; }

    [Column("bdnrprev")]
    public string bdPrev { get; set; }

    [Column("translator_id")]
    public int bdTranslatorId { get; set; }

    /// <summary>
    /// Example: "4300b" loses its letter, parses to 4300, falls in 4287–4419 and gives "51"; "500"
    /// parses but lies between two ranges and gives "invalid".
    /// </summary>
    public string getBookNumber()
    {
        string numberPart = bdNR;
        // An empty bdNR makes the index -1, so char.IsLetter throws instead of returning
        // "invalid"; a null bdNR throws as well.
        if ( char.IsLetter(numberPart, numberPart.Length - 1) )
        {
            // Only one trailing letter is removed, so "12ab" becomes "12a", which fails to parse
            // and yields "invalid".
            numberPart = numberPart.Substring(0, numberPart.Length - 1);
        }

        // Text that is still not an integer after the strip ends here; a parsed value such as -5
        // or 0 matches no case below and also ends as "invalid".
        if ( !int.TryParse(numberPart, out int iVal) )
        {
            return "invalid";
        }

        // Ranges are inclusive and ascending. Numbers in the gaps, such as 261–322 or 496–542,
        // match no case. Labels are strings because some cover several books, such as "5/6" or
        // "34-36".
        switch ( iVal )
        {
            case >= 182 and <= 260: return "5/6";
            case >= 323 and <= 376: return "8";
            case >= 377 and <= 442: return "9";
            case >= 443 and <= 495: return "10";
            case >= 543 and <= 585: return "12";
            case >= 586 and <= 636: return "13";
            case >= 637 and <= 683: return "14";
            case >= 684 and <= 751: return "15";
            case >= 752 and <= 800: return "16";
            case >= 801 and <= 876: return "17";
            case >= 877 and <= 984: return "18";
            case >= 985 and <= 1062: return "19";
            case >= 1063 and <= 1168: return "20";
            case >= 1353 and <= 1442: return "23";
            case >= 1443 and <= 1519: return "24";
            case >= 1520 and <= 1623: return "25";
            case >= 1735 and <= 1834: return "27";
            case >= 1835 and <= 1969: return "28";
            case >= 2020 and <= 2133: return "30";
            case >= 2134 and <= 2274: return "31";
            case >= 2275 and <= 2419: return "32";
            case >= 2420 and <= 2576: return "33";
            case >= 2733 and <= 2776: return "34-36";
            case >= 2777 and <= 2932: return "37";
            case >= 3126 and <= 3179: return "41";
            case >= 3180 and <= 3275: return "42";
            case >= 3276 and <= 3355: return "43";
            case >= 3356 and <= 3452: return "44";
            case >= 3453 and <= 3578: return "45";
            case >= 3579 and <= 3686: return "46";
            case >= 3687 and <= 3768: return "47";
            case >= 3769 and <= 3821: return "48";
            case >= 3901 and <= 4052: return "49";
            case >= 4053 and <= 4176: return "50";
            case >= 4287 and <= 4419: return "51";
            case >= 4420 and <= 4547: return "52";
            case >= 4548 and <= 4679: return "53";
            case >= 4680 and <= 4803: return "54";
            case >= 4804 and <= 4913: return "55";
            case >= 4914 and <= 5021: return "56";
            case >= 5022 and <= 5135: return "57";
            case >= 5136 and <= 5294: return "58";
            case >= 5295 and <= 5404: return "59";
            case >= 5405 and <= 5509: return "60";
            case >= 5510 and <= 5608: return "61";
            case >= 5609 and <= 5758: return "62";
            case >= 5759 and <= 5858: return "63";
            case >= 5859 and <= 5962: return "64";
            case >= 5963 and <= 6077: return "65";
            case >= 6078 and <= 6188: return "66";
            case >= 6189 and <= 6284: return "67";
            case >= 6285 and <= 6422: return "68";
            case >= 6423 and <= 6504: return "69";
            case >= 6505 and <= 6589: return "70";
            case >= 6590 and <= 6672: return "71";
            case >= 6673 and <= 6794: return "72";
            case >= 6795 and <= 6867: return "73";
            case >= 6868 and <= 6999: return "74";
            case >= 7000 and <= 7101: return "75";
            case >= 7102 and <= 7245: return "76";
            case >= 7246 and <= 7327: return "77";
            case >= 7328 and <= 7461: return "78";
            case >= 7462 and <= 7548: return "79";
            case >= 7549 and <= 7672: return "80";
            case >= 7672 and <= 7797: return "81";
            case >= 7798 and <= 7911: return "82";
            case >= 7912 and <= 7986: return "83";
            case >= 7987 and <= 8040: return "84";
            case >= 8041 and <= 8108: return "85";
            case >= 8109 and <= 8219: return "86";
            case >= 8220 and <= 8324: return "87";
            case >= 8325 and <= 8424: return "88";
            case >= 8425 and <= 8521: return "89";
            case >= 8522 and <= 8624: return "90";
            case >= 8625 and <= 8718: return "91";
            case >= 8719 and <= 8811: return "92";
            case >= 8812 and <= 8928: return "93";
            case >= 8929 and <= 9030: return "94";
        }

        // Reached for values in a gap between ranges and for any value above 9030.
        return "invalid";
    }

    /// <summary>
    /// The "*" substitution runs before the day, month and year tokens are handled, so the suffix
    /// is already in the template when the LorbeTro.fnR calls run.
    /// </summary>
    public string FormatDate(TLangDef LangDef)
    {
        DateTime date = bdDatum;
        string dtFormat = LangDef.DateString;
        if ( dtFormat.Contains("*") )
        {
            dtFormat = dtFormat.Replace("*", GetEnglishNumeration(date.Day));
        }

        string result = LorbeTro.fnR(dtFormat, "d", date.Day.ToString());
        // DateTime.Month runs from 1 to 12, so Monate is read at 0 to 11 and must hold twelve
        // names, with January first.
        result = LorbeTro.fnR(result, "MMMM", LangDef.Monate[date.Month - 1]);
        result = LorbeTro.fnR(result, "yyyy", date.Year.ToString());
        return result;
    }

    /// <summary>
    /// Picks the English ordinal suffix from the day: 1 and 21 give "st", 22 gives "nd", 23 gives
    /// "rd", and 11, 12, 13 and 30 give "th".
    /// </summary>
    private string GetEnglishNumeration(int day)
    {
        // 11, 12 and 13 end in 1, 2 and 3 but take "th", so this check must run before the
        // last-digit switch.
        if ( day == 11 || day == 12 || day == 13 )
        {
            return "th";
        }

        switch ( (day % 10) )
        {
            case 1: return "st";
            case 2: return "nd";
            case 3: return "rd";
            default: return "th";
        }
    }
}
