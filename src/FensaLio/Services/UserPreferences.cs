/*
 * Exposes app settings as static properties over MAUI Preferences. Each property has its own key
 * and a default that is returned when nothing is stored. LastThemeBook and LastThemeBookBdnr are
 * linked: switching to a different theme book clears the stored position.
 */
namespace FensaLio.Services;

public class UserPreferences
{
    /* Fields */
    private static string LANGUAGE_STRING = "Language";
    private static string HTMLFONTSIZE_STRING = "HtmlFontSize";
    private static string LASTBOOKID_STRING = "LastBookId";
    private static string LASTBOOKBDNR_STRING = "LastBookBdnr";
    private static string UPDATENOTIFICATIONOFF_STRING = "UpdateNotificationOff";
    private static string LASTTHEMEBOOK_STRING = "LastThemeBook";
    private static string LASTTHEMEBOOKBDNR_STRING = "LastThemeBookBdnr";
    private static string READONURL_STRING = "ReadOnUrl";

    /* Getter und Setter */
    public static string Language
    {
        get
        {
            // Returns "XX" until a language has been saved.
            return Preferences.Get(LANGUAGE_STRING, "XX");
        }
        set
        {
            Preferences.Set(LANGUAGE_STRING, value);
        }
    }

    public static int HtmlFontSize
    {
        get
        {
            // Returns 15 when no size has been saved.
            return Preferences.Get(HTMLFONTSIZE_STRING, 15);
        }
        set
        {
            Preferences.Set(HTMLFONTSIZE_STRING, value);
        }
    }

    public static string LastBookId
    {
        get
        {
            // An empty string means no book has been stored yet.
            return Preferences.Get(LASTBOOKID_STRING, "");
        }
        set
        {
            Preferences.Set(LASTBOOKID_STRING, value);
        }
    }

    public static string LastBookBdnr
    {
        get
        {
            return Preferences.Get(LASTBOOKBDNR_STRING, "");
        }
        set
        {
            Preferences.Set(LASTBOOKBDNR_STRING, value);
        }
    }

    public static bool UpdateNotificationOff
    {
        get
        {
            // Returns false when nothing has been saved.
            return Preferences.Get(UPDATENOTIFICATIONOFF_STRING, false);
        }
        set
        {
            Preferences.Set(UPDATENOTIFICATIONOFF_STRING, value);
        }
    }

    public static string LastThemeBook
    {
        get
        {
            return Preferences.Get(LASTTHEMEBOOK_STRING, "");
        }
        set
        {
            // Setting the same book again keeps LastThemeBookBdnr, while a different book resets
            // it to "". Callers must therefore set the book before its bdnr, not after.
            if (value != LastThemeBook)
            {
                Preferences.Set(LASTTHEMEBOOK_STRING, value);
                Preferences.Set(LASTTHEMEBOOKBDNR_STRING, "");
            }
        }
    }

    public static string LastThemeBookBdnr
    {
        get
        {
            return Preferences.Get(LASTTHEMEBOOKBDNR_STRING, "");
        }
        set
        {
            Preferences.Set(LASTTHEMEBOOKBDNR_STRING, value);
        }
    }

    public static string ReadOnUrl
    {
        get
        {
            // Returns "BookListPage" when nothing has been saved.
            return Preferences.Get(READONURL_STRING, "BookListPage");
        }
        set
        {
            Preferences.Set(READONURL_STRING, value);
        }
    }

}
