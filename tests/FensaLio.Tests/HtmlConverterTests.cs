/*
 * Checks the HTML that ProclamationToHtmlConverter builds from a message text and a subtitle. Each
 * test starts a fresh app, so the shipped templates and the font-size preference are in place.
 */
using FensaLio.Entities;
using FensaLio.Services;
using Xunit;

namespace FensaLio.Tests;

/// <summary>The message text as HTML, through the templates the app ships.</summary>
public class HtmlConverterTests
{
    static string ToHtml(TestApp app, string text, string subtitle = "")
    {
        string html = null;
        // The conversion is async, so it runs through the host's Run, and the captured result is
        // returned. An empty subtitle is the default.
        app.Host.Run(async () => html = await new ProclamationToHtmlConverter(new Proclamation { bdKundgabe = text }, subtitle).ToHtml());
        return html;
    }

    [Fact]
    public void TextGetsTheChosenFontSizeParagraphsAndBold()
    {
        var app = TestApp.Start();
        UserPreferences.HtmlFontSize = 2;

        // As the assertion traces it: "__" splits paragraphs, ">_" starts a right-aligned
        // paragraph, a "**" pair becomes bold, and a trailing unpaired "**" still ends up closed.
        var html = ToHtml(app, "One__Two>_Signed **bold** and **open");

        Assert.Contains("font-size: 18px", html);
        Assert.Contains("<p class=\"proclamation_text\">One</p><p class=\"proclamation_text\">Two</p><p class=\"proclamation_right\">Signed <b>bold</b> and <b>open</b>", html);
        Assert.DoesNotContain("###", html);
    }

    [Fact]
    public void OnlyANonEmptySubtitleTakesTheSubtitleTemplate()
    {
        var app = TestApp.Start();

        Assert.Contains("<h3>Paths</h3>", ToHtml(app, "Text", "Paths"));
        Assert.DoesNotContain("<h3>", ToHtml(app, "Text"));
    }
}
