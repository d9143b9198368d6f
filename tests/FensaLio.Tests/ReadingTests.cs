/*
 * End-to-end reading jobs on the host, each starting with the de sample pack installed (en where
 * English marking is needed). The tests drive the app with taps, swipes and Back, and assert on
 * the host's text rendering of the current page. They cover the menu counts, the book and
 * themebook lists with the last-read mark », paging across book and themebook ends, search tags
 * and result paging, Read on, and settings. The expected texts match the rendered layout exactly.
 */
using FensaLio.Services;
using FensaLio.ViewModel;
using Microsoft.Maui.Controls;
using Xunit;

namespace FensaLio.Tests;

/// <summary>Jobs 4 to 12, each as a reader does them on the host, on the sample pack de.</summary>
public class ReadingTests
{
    /// <summary>
    /// The rendered screen joins its lines with the platform newline, so multi-line expectations
    /// are built with NL.
    /// </summary>
    static readonly string NL = Environment.NewLine;

    [Fact]
    public void MainMenuShowsTheCountsAndEnablesWhatTheDataAllows()
    {
        var app = TestApp.WithLanguage();

        var screen = app.Screen;
        // The sample pack holds 8 messages and 2 themebooks. Read on starts disabled because a
        // fresh install has no stored place.
        Assert.Contains($"8{NL}Messages{NL}2{NL}Themebooks", screen);
        Assert.Contains($"<Themebooks>{NL}", screen);
        Assert.Contains("<Read on> (disabled)", screen);
    }

    [Fact]
    public void BookListShowsRangesAndDatesAndHighlightsTheLastBookRead()
    {
        var app = TestApp.WithLanguage();
        app.Host.Tap("Books");

        Assert.Contains("Book | 8 | From | 0323 | To | 0376 | Period | from 1. März 1938 | 22. März 1938", app.Screen);
        Assert.Contains("Book | 9 | From | 0377 | To | 0442 | Period | from 2. April 1938 | 3. Mai 1938", app.Screen);

        // Opening and leaving book 9 moves the » mark to it and clears it from book 8.
        app.Host.Tap("Book | 9");
        app.Host.Back();
        Assert.Contains("» Book | 9", app.Screen);
        Assert.DoesNotContain("» Book | 8", app.Screen);
    }

    [Fact]
    public void ReadingABookPagesOnIntoTheNextBookAndResumesWhereTheReaderStopped()
    {
        var app = TestApp.WithLanguage();
        app.Host.Tap("Books");
        app.Host.Tap("Book | 8");

        var screen = app.Screen;
        Assert.Contains($"0373{NL} {NL}Das erste Licht{NL}1. März 1938, book 8{NL}Translated by Anna Beispiel", screen);
        Assert.Contains($"(text, font size 15){NL}Das Licht kommt zu jedem, der es sucht.{NL}Bewahre das Licht in deinem Herzen.{NL}Der Bote", screen);
        // Book 8 holds four of the pack's messages, so progress steps 0, 25, 50, 75 %. The fourth
        // swipe left passes its end into 0377, book 9, at 0 %.
        Assert.Contains("progress: 0 %", screen);

        app.Host.Swipe(SwipeDirection.Left);
        Assert.Contains("progress: 25 %", app.Screen);
        for (var i = 0; i < 3; i++)
        {
            app.Host.Swipe(SwipeDirection.Left);
        }
        Assert.Contains($"0377{NL} {NL}Ein neues Buch{NL}2. April 1938, book 9", app.Screen);
        Assert.Contains("progress: 0 %", app.Screen);

        // A right swipe goes back to 0376 at 75 %. That place is stored, so reopening book 8
        // resumes there.
        app.Host.Swipe(SwipeDirection.Right);
        app.Host.Back();
        app.Host.Tap("Book | 8");
        Assert.Contains("Die offene Tür", app.Screen);
        Assert.Contains("progress: 75 %", app.Screen);

        // Book 10 has no messages in the pack: opening it leads back to the list.
        app.Host.Back();
        app.Host.Tap("Book | 10");
        Assert.Equal("Books", app.Host.CurrentPage.Title);
        Assert.Empty(app.Host.Errors);
    }

    [Fact]
    public void ThemebookContentsAreGroupedUnderSubtitlesWithTheLastReadHighlighted()
    {
        var app = TestApp.WithLanguage();
        app.Host.Tap("Themebooks");
        Assert.Contains($"1 | Licht{NL}", app.Screen);
        Assert.Contains("2 | Friede", app.Screen);

        app.Host.Tap("1 | Licht");
        // Rows with a number in brackets can be tapped, and subtitles are unnumbered. With nothing
        // read yet, the first message carries the mark.
        Assert.Contains($"Themebook 1{NL}[1] Licht{NL}Anfänge{NL}[2] » 0373 | Das erste Licht{NL}[3] 0375 | Licht und Friede{NL}Wege{NL}[4] 0378 | Das stille Herz", app.Screen);

        app.Host.Tap("0378");
        app.Host.Back();
        Assert.Contains("» 0378 | Das stille Herz", app.Screen);
        Assert.DoesNotContain("» 0373", app.Screen);

        // Row 1, the themebook's title, opens the marked message 0378.
        app.Host.Tap(1);
        Assert.Contains("Das stille Herz hört das Licht.", app.Screen);
    }

    [Fact]
    public void ReadingAThemebookShowsSubtitlesAndOffersTheNextThemebookAtTheEnd()
    {
        var app = TestApp.WithLanguage();
        app.Host.Tap("Themebooks");
        app.Host.Tap("1 | Licht");
        app.Host.Tap("0378");
        // A message read within a themebook shows the subtitle it falls under before its text.
        Assert.Contains($"(text, font size 15){NL}Wege{NL}Das stille Herz", app.Screen);

        // Right goes to the previous entry of the themebook, 0375, not to the previous message
        // number.
        app.Host.Swipe(SwipeDirection.Right);
        Assert.Contains($"(text, font size 15){NL}Wo Licht ist", app.Screen);

        app.Host.Swipe(SwipeDirection.Left);
        app.Host.Swipe(SwipeDirection.Left);
        Assert.Contains("Der lange Weg", app.Screen);
        // Past the last entry, an alert names the next themebook. Yes opens themebook 2 at 0374,
        // and a right swipe at its start offers themebook 1, which no declines.
        app.Host.Swipe(SwipeDirection.Left);
        Assert.EndsWith($"{NL}{NL}2 Friede", app.Host.Alert.Message);
        app.Host.Answer(true);

        Assert.Contains($"0374{NL} {NL}Morgenfriede", app.Screen);
        Assert.Contains($"Ruhe{NL}Der Friede beginnt am Morgen.", app.Screen);
        app.Host.Swipe(SwipeDirection.Right);
        Assert.EndsWith($"{NL}{NL}1 Licht", app.Host.Alert.Message);
        app.Host.Answer(false);

        // Back returns to themebook 2's contents with 0374 marked, since it was the last one read.
        app.Host.Back();
        Assert.Empty(app.Host.Errors);
        Assert.Contains($"Themebook 2{NL}", app.Screen);
        Assert.Contains("» 0374 | Morgenfriede", app.Screen);
    }

    [Fact]
    public void SearchTagsEachWordAndListsTheMessagesAllCountedWordsHit()
    {
        var app = TestApp.WithLanguage();
        app.Host.Tap("Search");

        // Counted words are tagged Green with their hit count and the stop word Red. Only 0373,
        // 0375 and 0378, hit by both licht and herz, are listed. The two-letter query then leaves
        // tags and results unchanged; only the entry text differs.
        app.Search("licht herz und");
        var screen = app.Screen;
        Assert.Contains($"{{Green}} | licht (3){NL}{{Green}} | herz (4){NL}{{Red}} | und{NL}", screen);
        Assert.Contains($"0373 | Das erste Licht{NL}", screen);
        Assert.Contains($"0375 | Licht und Friede{NL}", screen);
        Assert.EndsWith("0378 | Das stille Herz", screen);
        Assert.DoesNotContain("0379", screen);

        app.Search("li");
        Assert.Equal(screen.Replace("licht herz und", "li"), app.Screen);
    }

    [Fact]
    public void ASearchResultShowsTheSearchedWordsAndPagesThroughTheResults()
    {
        var app = TestApp.WithLanguage();
        app.Host.Tap("Search");
        app.Search("licht herz");

        // 0375 is the second of three results (33 %), and the next one is third (67 %). Searched
        // words are bracketed in the text, also inside the starred span.
        app.Host.Tap("0375");
        var screen = app.Screen;
        Assert.Contains("progress: 33 %", screen);
        Assert.Contains($"Wo [Licht] ist, folgt der Friede.{NL}Das [Herz] kennt *[Licht] und Frieden* der Heimat.", screen);

        app.Host.Swipe(SwipeDirection.Left);
        Assert.Contains("Das stille [Herz] hört das [Licht].", app.Screen);
        Assert.Contains("progress: 67 %", app.Screen);
    }

    [Fact]
    public void SearchedWordsAreMarkedInTheTextAndNotInTheMarkup()
    {
        var app = TestApp.WithLanguage("fuk");
        app.Host.Tap("Search");
        app.Search("heart ear");
        app.Host.Tap("0375");

        // The class name "searchword" itself contains "ear" but stays unmarked, because only text
        // between tags gets spans. A hit inside another hit therefore nests.
        var html = app.ViewModel<SearchProclamationViewModel>().BdKundgabeHtml;
        Assert.Contains(".searchword { background-color: yellow; color: black; }", html);
        Assert.Contains("The <span class=\"searchword\">h<span class=\"searchword\">ear</span>t</span> knows", html);
    }

    [Fact]
    public void ReadOnOpensTheStoredPlace()
    {
        var app = TestApp.WithLanguage();
        app.Host.Tap("Books");
        app.Host.Tap("Book | 9");
        // One swipe from 0377 reaches 0378. Leaving stores that place, which enables Read on and
        // reopens there.
        app.Host.Swipe(SwipeDirection.Left);
        app.Host.Back();
        app.Host.Back();

        Assert.DoesNotContain("(disabled)", app.Screen);
        app.Host.Tap("Read on");
        Assert.Contains($"0378{NL} {NL}Das stille Herz", app.Screen);
    }

    [Fact]
    public void SettingsChangeTheFontSizeListLanguagesDeleteANonActiveOneAndSwitchNotices()
    {
        var app = TestApp.Start();
        // The first taps install en, then de. The second de tap opens the menu.
        app.Host.Tap("fuk");
        app.Host.Tap("fgermany");
        app.Host.Tap("fgermany");
        app.Host.Tap("Settings");

        var screen = app.Screen;
        // The filled star marks the active language, and only the non-active one offers a Delete
        // swipe.
        Assert.Contains("[fgermany.png] | Deutsch | [icons8_stern_filled.png] | 0 Mb", screen);
        Assert.Contains("[fuk.png] | English | 0 Mb", screen);
        Assert.Single(screen.Split(NL), line => line.Contains("swipe: Delete"));

        app.Host.Tap("swipe Delete");
        Assert.DoesNotContain("English", app.Screen);
        Assert.False(File.Exists(Path.Combine(app.DataFolder, "bddata.en.db3")));

        // Large maps to font size 18, which the reading page then uses. The switch sets
        // UpdateNotificationOff.
        app.Host.Tap("Large");
        Assert.Contains("Large | [icons8_stern_filled.png]", app.Screen);
        app.Host.Tap("switch");
        Assert.True(UserPreferences.UpdateNotificationOff);
        Assert.Contains("switch: on", app.Screen);

        app.Host.Back();
        app.Host.Tap("Books");
        app.Host.Tap("Book | 8");
        Assert.Contains("(text, font size 18)", app.Screen);
    }
}
