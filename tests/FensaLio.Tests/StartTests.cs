/*
 * On a fresh data folder, the language screen shows every flag, the eu image and select, with no
 * language marked installed and no errors.
 */
using Xunit;

namespace FensaLio.Tests;

public class StartTests
{
    [Fact]
    public void LanguageScreenListsEveryActiveLanguageAndOffersSelectWhenNoneIsInstalled()
    {
        var app = TestApp.Start();

        var screen = app.Screen;
        foreach (var flag in new[] { "fgermany", "fuk", "fnetherlands", "fspain", "fitaly", "ffrance", "fcroatia", "fsouthkorea", "fslovakia", "fslovenia" })
        {
            Assert.Contains($"[{flag}.png]", screen);
        }
        Assert.Contains("[eu.png]", screen);
        Assert.Contains("select", screen);
        Assert.DoesNotContain("icons8_ok_100", screen);
        Assert.Empty(app.Host.Errors);
    }
}
