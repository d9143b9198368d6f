/*
 * Rules behind the reading jobs: how search counts words and saves each search, that reading
 * positions are kept per language, and which stored URLs make Read on available. OpenLanguage
 * steps back to the language list and taps a flag, so a test can switch languages or reload the
 * main menu mid-run.
 */
using FensaLio.Repositories;
using FensaLio.Services;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Controls;
using Xunit;

namespace FensaLio.Tests;

/// <summary>The rules the reading jobs rest on that no job test takes.</summary>
public class RulesTests
{
    static readonly string NL = Environment.NewLine;

    [Fact]
    public void AWordWithoutHitsEmptiesTheResultsWhileAStopWordDoesNotCount()
    {
        var app = TestApp.WithLanguage();
        app.Host.Tap("Search");

        app.Search("licht xyzzy");
        // A word with no hits is tagged Yellow and empties the results. The stop word und, tagged
        // Red, does not narrow them: the results match licht alone.
        Assert.EndsWith($"{{Green}} | licht (3){NL}{{Yellow}} | xyzzy", app.Screen);

        app.Search("und licht");
        Assert.EndsWith($"{{Red}} | und{NL}{{Green}} | licht (3){NL}[3] 0373 | Das erste Licht{NL}[4] 0375 | Licht und Friede{NL}[5] 0378 | Das stille Herz", app.Screen);
    }

    [Fact]
    public void EachSearchIsSavedWithItsResultsAndOneItemPerWord()
    {
        var app = TestApp.WithLanguage();
        app.Host.Tap("Search");
        app.Search("licht herz und");

        var items = new List<string>();
        // One saved search holds the language, the query and the result numbers joined without
        // separators. Each word gets an item with its hit count, and the stop word counts 0. The
        // items are sorted before comparing, so the test relies on no storage order.
        app.Host.Run(async () =>
        {
            var repository = app.Host.MauiApp.Services.GetRequiredService<SavedSearchRepository>();
            var search = Assert.Single(await repository.FetchAllSearchesAsync());
            Assert.Equal(("de", "licht herz und", "037303750378"), (search.Language, search.SearchString, search.Results));
            foreach (var item in await repository.FetchSearchWordsAsync(search))
            {
                items.Add($"{item.SearchWord} {item.ResultCount} {item.IsStopWord}");
            }
        });
        Assert.Equal(new[] { "herz 4 False", "licht 3 False", "und 0 True" }, items.Order());
    }

    static void OpenLanguage(TestApp app, string flag)
    {
        // Walks back from whatever depth the test has reached.
        while (app.Host.CurrentPage.Title != "Languages")
        {
            app.Host.Back();
        }
        // A language not yet active becomes active with the first tap; the active flag opens the menu.
        app.Host.Tap(flag);
        if (app.Host.CurrentPage.Title == "Languages")
        {
            app.Host.Tap(flag);
        }
    }

    [Fact]
    public void EachLanguageKeepsItsOwnReadingPosition()
    {
        var app = TestApp.Start();
        app.Host.Tap("fuk");
        OpenLanguage(app, "fgermany");
        app.Host.Tap("Books");
        app.Host.Tap("Book | 8");
        // Two swipes in de reach 0375. English book 8 still opens at its first message, and de
        // later resumes at 0375.
        app.Host.Swipe(SwipeDirection.Left);
        app.Host.Swipe(SwipeDirection.Left);

        OpenLanguage(app, "fuk");
        app.Host.Tap("Books");
        app.Host.Tap("Book | 8");
        Assert.Contains("The first light", app.Screen);

        OpenLanguage(app, "fgermany");
        app.Host.Tap("Books");
        app.Host.Tap("Book | 8");
        Assert.Contains("Licht und Friede", app.Screen);
    }

    [Fact]
    public void ReadOnIsOfferedOnlyWhenTheStoredBookOrThemebookExists()
    {
        var app = TestApp.WithLanguage();
        // Read on is available only for a book or themebook that exists. Book 77 and themebook 9
        // do not, and a bare page name is never offered. Reopening through OpenLanguage makes the
        // menu check each URL anew.
        var urls = new Dictionary<string, bool>
        {
            ["BookListPage"] = false,
            ["ProclamationPage?b=77&bdnr=0001"] = false,
            ["ProclamationPage?b=9&bdnr=0377"] = true,
            ["ThemebookProclamationPage?t=9&bdnr=0374"] = false,
            ["ThemebookProclamationPage?t=2&bdnr=0374"] = true,
        };
        foreach (var (url, offered) in urls)
        {
            UserPreferences.ReadOnUrl = url;
            OpenLanguage(app, "fgermany");
            Assert.Equal(offered, !app.Screen.Contains("<Read on> (disabled)"));
        }

        // The URL set last, themebook 2 at 0374, is what Read on opens, together with its subtitle
        // Ruhe.
        app.Host.Tap("Read on");
        Assert.Contains($"0374{NL} {NL}Morgenfriede", app.Screen);
        Assert.Contains($"Ruhe{NL}Der Friede beginnt", app.Screen);
    }
}
