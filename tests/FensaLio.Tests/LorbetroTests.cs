/*
 * Unit tests of the lorbetro text library and the Proclamation entity, run without the host. They
 * cover number parsing, BDNRList navigation, themebook contents built from section and number
 * strings, the book-number and date rules, and the tab-file readers. The tab-file tests write
 * their input to the fixed paths the library reads and delete it in finally, so later tests find
 * no leftovers.
 */
using FensaLio.Entities;
using lorbetro.lib;
using Xunit;

namespace FensaLio.Tests;

/// <summary>The rules of the text library that reading, search and the database tools rest on.</summary>
public class LorbetroTests
{
    [Theory]
    [InlineData("0183a0200", "0183a", "0200")]
    [InlineData("0183b", "0183b", "")]
    [InlineData("01830200", "0183", "0200")]
    [InlineData("018", "018", "")]
    public void GetNumTakesFourDigitsAndAnABSuffixOffTheFront(string value, string number, string rest)
    {
        // GetNum takes four characters plus an optional a or b off the front and leaves the rest
        // in value through ref. Input shorter than four characters, such as "018", comes back
        // whole with an empty rest.
        Assert.Equal(number, LorbeTro.GetNum(ref value));
        Assert.Equal(rest, value);
    }

    [Fact]
    public void BdnrListKeepsTheFirstOfEachNumberAndItsNeighbours()
    {
        // The duplicate 0373 is kept once. The first entry has no previous, the last has no next,
        // and unknown numbers give "" both ways. 0375a, the third of four entries, sits at
        // position 0.5.
        var list = new BDNRList("0373037403730375a0376");

        Assert.Equal(new[] { "0373", "0374", "0375a", "0376" }, list.GetArray());
        Assert.Equal("", list.PreviousBdnr("0373"));
        Assert.Equal("0375a", list.NextBdnr("0374"));
        Assert.Equal("0374", list.PreviousBdnr("0375a"));
        Assert.Equal("", list.NextBdnr("0376"));
        Assert.Equal("", list.NextBdnr("9999"));
        Assert.Equal("", list.PreviousBdnr("9999"));
        Assert.Equal(0.5, list.GetPosition("0375a"));
    }

    /// <summary>
    /// Subtitles get a # prefix, so one array shows the order of sections and numbers together.
    /// </summary>
    static string[] Entries(string sections, string numbers) =>
        new tbRec(TLangDefContainer.GetLanguageByIdentifier("de")) { tbSections = sections, tbKundgaben = numbers }
            .tbEntries.GetEntries().Select(e => (e.eType == TTbEntry.tbSubtitleType ? "#" : "") + e.eBdnr).ToArray();

    [Fact]
    public void ThemebookContentsInterleaveSectionsWithNumbersAndKeepTheLeftovers()
    {
        // "2#Intro#" places Intro after the first two numbers, and numbers past the last section
        // are appended (0200). A count of 0 puts a section before every number.
        Assert.Equal(new[] { "0182", "0183a", "#Intro", "0200" }, Entries("2#Intro#", "01820183a0200"));
        Assert.Equal(new[] { "#Start", "0182", "#End" }, Entries("0#Start#1#End", "0182"));
        Assert.Equal(new[] { "0182", "#Intro", "0183" }, Entries("1#Intro", "01820183"));
    }

    [Fact]
    public void ThemebookContentsStopAtAMalformedGroup()
    {
        // "x" is not a count, so reading stops there: Rest and 0183 never appear.
        Assert.Equal(new[] { "0182", "#Intro" }, Entries("1#Intro#x#Rest#", "01820183"));
    }

    [Theory]
    [InlineData("0376", "8")]
    [InlineData("0377", "9")]
    [InlineData("0495", "10")]
    [InlineData("5000b", "56")]
    [InlineData("0300", "invalid")]
    [InlineData("12x3", "invalid")]
    public void BookNumberIsTheLabelOfTheRangeTheMessageFallsIn(string bdnr, string book)
    {
        // The book is the label of the number range the message falls in. 0300 falls in no range
        // and 12x3 is not a number, so both give "invalid".
        Assert.Equal(book, new Proclamation { bdNR = bdnr }.getBookNumber());
    }

    [Theory]
    [InlineData("en", 2001, 3, 3, "March 3rd 2001")]
    [InlineData("en", 2001, 3, 12, "March 12th 2001")]
    [InlineData("en", 2001, 3, 22, "March 22nd 2001")]
    [InlineData("de", 1938, 3, 1, "1. März 1938")]
    public void DatesFollowTheLanguagePatternWithTheEnglishOrdinal(string lang, int year, int month, int day, string text)
    {
        var proclamation = new Proclamation { bdDatum = new DateTime(year, month, day) };

        // English adds ordinal suffixes (3rd, 12th, 22nd), while German uses its own day,
        // month-name and year pattern.
        Assert.Equal(text, proclamation.FormatDate(TLangDefContainer.GetLanguageByIdentifier(lang)));
    }

    [Fact]
    public void TabFileGivesEachNumberOnceWithoutHtmlAndSelectsByList()
    {
        // The tools read a fixed Windows path; on Linux that is a plain file name in the working folder.
        const string file = "D:\\Delphi\\autorun\\Data\\bd.DE.tab";
        File.WriteAllLines(file, new[]
        {
            "0373\tDas erste Licht\tText eins",
            "a line without a tab",
            "0374\t<b>Morgenfriede</b>\tText zwei",
            "0373\tdoppelt\tText drei",
            "0375\tOhne Text",
        });
        try
        {
            var language = new TBDLanguage("de");

            var all = language.FetchProclamations();
            Assert.Equal(3, all.Count());
            Assert.Equal("", all.FetchProclamationByKey("0375").bdKundgabe);
            Assert.Equal("Das erste Licht", all.FetchProclamationByKey("0373").bdTitel);
            Assert.Equal("Morgenfriede", all.FetchProclamationByKey("0374").bdTitel);
            Assert.Equal("8", all.FetchProclamationByKey("0373").bdBuch);

            // A BDNRList limits the fetch to the listed numbers.
            var selected = language.FetchProclamations(new BDNRList("0374"));
            Assert.Equal(new[] { "0374" }, selected.GetProclamationsKeys());
        }
        finally
        {
            File.Delete(file);
        }
    }

    [Fact]
    public void ThemebookFileNamesAndMessageRecordsFollowTheirRules()
    {
        // The file name pads the issue number to three digits and upper-cases the language. The
        // human-readable name swaps the slash in the title for an underscore, and the canonical
        // form turns "/2" into "_2".
        var themebook = new tbRec(TLangDefContainer.GetLanguageByIdentifier("de")) { tbHeftNr = "7a", tbTitel = "Licht/Wege" };
        Assert.Equal("TB_DE_007a", themebook.tbFileName);
        Assert.Equal("7a Licht_Wege", themebook.tbFileNameHumanReadable);
        Assert.Equal("007_2", new tbRec(null) { tbHeftNr = "7/2" }.tbHeftNrCanonical);
        Assert.Equal("007a", new tbRec(null) { tbHeftNr = "7a" }.tbHeftNrCanonical);
        Assert.Equal("007a_2", new tbRec(null) { tbHeftNr = "7a/2" }.tbHeftNrCanonical);

        // Tags and spaces are stripped from bdNR before the book lookup, and a dd.MM.yyyy date
        // comes back in the record language's long form.
        var message = new bdRec(TLangDefContainer.GetLanguageByIdentifier("en")) { bdNR = "<i>0377</i> ", bdDatum = "22.03.1938" };
        Assert.Equal("9", message.bdBuch);
        Assert.Equal("10", new bdRec(null) { bdNR = "0443" }.bdBuch);
        Assert.Equal("March 22nd 1938", message.bdDatum);
    }

    [Fact]
    public void TranslationsAndMessageDatesAreReadFromTheirTabFiles()
    {
        const string translations = "D:\\Delphi\\autorun\\Data\\Themenhefte_Master_Textfelder.tab";
        const string dates = "D:\\Delphi\\autorun\\Data\\bd_datum.tab";
        // The translator reads the DE column: "-" means empty, a blank DE falls back to EN, and an
        // unknown key comes back as is.
        File.WriteAllLines(translations, new[] { "key\tEN\tDE", "TITLE\tTheme\tThema", "EMPTY\tEmpty\t-", "FALLBACK\tOnly English\t" });
        // The line without a tab and the impossible date 32.13 are both skipped, so only 0373
        // remains.
        File.WriteAllLines(dates, new[] { "0373\t01.03.1938", "a bad line", "0374\t32.13.1938" });
        try
        {
            var translator = new TBDLanguage("de").GetTranslator();
            Assert.Equal("Thema", translator.GetLL("TITLE"));
            Assert.Equal("", translator.GetLL("EMPTY"));
            Assert.Equal("Only English", translator.GetLL("FALLBACK"));
            Assert.Equal("UNKNOWN", translator.GetLL("UNKNOWN"));

            Assert.Equal(new DateTime(1938, 3, 1), Assert.Single(LorbeTro.GetBdDates()).Value);
        }
        finally
        {
            File.Delete(translations);
            File.Delete(dates);
        }
    }
}
