/*
 * Renders a Proclamation's bdKundgabe text into a full HTML page. ToHtml loads one of two packaged
 * templates, picked by whether Subtitle is empty. It fills the theme placeholders from BaseTheme
 * and inserts the proclamation text. Before insertion, FormatHtml turns the text's markers into
 * paragraph tags and ProcessStars turns paired double stars into bold tags.
 */
using FensaLio.Entities;
using System.Text;

namespace FensaLio.Services;

public class ProclamationToHtmlConverter
{
    /* Entity */
    private Proclamation data { get;  set; }

    /* Getter und Setter */
    public string Subtitle { get; set; }

    /* Konstruktor */
    public ProclamationToHtmlConverter(Proclamation data, string subtitle = "")
    {
        this.Subtitle = subtitle;
        this.data = data;
    }

    /* Public Methods */
    public async Task<string> ToHtml()
    {
        string template = await FetchAsset();
        BaseTheme baseTheme = new BaseTheme();
        // ###INSERT### is replaced last, so placeholder-like text inside the proclamation itself
        // is never substituted.
        string result = template.Replace("###FONTSIZE###", baseTheme.FontSizeHtml.ToString())
            .Replace("###FONTCOLOR###", baseTheme.FontColorHtml)
            .Replace("###BGCOLOR###", baseTheme.BackgroundColorHtml)
            .Replace("###SUBTITLE###", Subtitle)
            .Replace("###INSERT###", FormatHtml(data.bdKundgabe));
        return result;
    }

    /* Private Methods */
    private async Task<string> FetchAsset()
    {
        // Only an exact empty string selects the template without a subtitle, which is also the
        // constructor's default.
        if (Subtitle == "")
        {
            return await LoadAssetFromDisk("ProclamationHtmlTemplate.txt");
        }
        else
        {
            return await LoadAssetFromDisk("ProclamationHtmlTemplateWithSubtitle.txt");
        }
    }

    private async Task<string> LoadAssetFromDisk(string v)
    {
        // Reads from the app package, not from AppDataDirectory.
        using (Stream fileStream = await FileSystem.OpenAppPackageFileAsync(v))
        {
            using (StreamReader streamReader = new StreamReader(fileStream))
            {
                return streamReader.ReadToEnd();
            }
        }
    }

    private string FormatHtml(string text)
    {
        // Order matters here. ">_" is replaced first, so ">__" becomes a right-aligned paragraph
        // followed by a lone "_". If "__" were replaced first, it would leave only ">" and a text
        // paragraph.
        string result = text.Replace(">_", "</p><p class=\"proclamation_right\">");
        result = result.Replace("__", "</p><p class=\"proclamation_text\">");
        result = ProcessStars(result);
        return result;
    }

    private string ProcessStars(string v)
    {
        string boldStart = "<b>";
        string boldEnd = "</b>";

        StringBuilder output = new StringBuilder();
        bool inBold = false;

        // Stars pair left to right. "a**b**c***" gives "a<b>b</b>c<b>*", then the closing tag is
        // added below. A single star is copied as is.
        for (int i = 0; i < v.Length; i++)
        {
            if (i + 1 < v.Length && v[i] == '*' && v[i + 1] == '*')
            {
                if (!inBold)
                {
                    output.Append(boldStart);
                    inBold = true;
                    i++; // Skip the next star
                }
                else
                {
                    output.Append(boldEnd);
                    inBold = false;
                    i++; // Skip the next star
                }
            }
            else
            {
                output.Append(v[i]);
            }
        }

        // In case the input ended without closing the bold tag
        if (inBold)
        {
            output.Append(boldEnd);
        }

        return output.ToString();
    }
}
