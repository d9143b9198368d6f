/*
 * Supplies font sizes and HTML colours from two inputs: a size step read once from the stored
 * preference when the object is built, and the system theme, which is checked again on every
 * colour read. The step is an index into two parallel tables, one for native text and one for
 * HTML. The large and small sizes are the medium size plus or minus 2.
 */
using System;
using Microsoft.Maui.ApplicationModel;

namespace FensaLio.Services;

public class BaseTheme : IAppTheme
{
    int FontSizeSetting { get; set; }
    public int[] HtmlFontSizes = { 12, 15, 18 };
    public int[] FontSizes = { 15, 18, 21 };

    public BaseTheme() 
    {
        int FontSize = UserPreferences.HtmlFontSize;
        // The stored preference is used directly as the index 0..2, and anything else falls back
        // to 1.
        if (FontSize < 0 || FontSize > 2) { FontSizeSetting = 1; }
        else { FontSizeSetting = FontSize; }
    }


    /// <summary>
    /// With the default step 1 the large, medium and small properties give 20, 18 and 16.
    /// </summary>
    public int FontSizeLarge { get { return FontSizes[FontSizeSetting] + 2; } }
    public int FontSizeMedium { get { return FontSizes[FontSizeSetting]; } }
    public int FontSizeSmall { get { return FontSizes[FontSizeSetting] - 2; } }
    public int FontSizeHtml
    {
        get
        {
            // For example, step 1 gives 15.
            return HtmlFontSizes[FontSizeSetting];
        }
    }


    public string BackgroundColorHtml 
    {
        get
        {
            if (IsDarkMode())
            {
                return "Black";
            }
            else
            {
                return "White";
            }
        }
    }


    public string FontColorHtml
    {
        get
        {
            if (IsDarkMode())
            {
                return "White";
            }
            else
            {
                return "Black";
            }
        }
    }


    public bool IsDarkMode()
    {
        if(Microsoft.Maui.Controls.Application.Current.RequestedTheme == AppTheme.Dark)
        {
            return true;
        }
        return false;
    }
}
