/*
 * Holds fixed paths and a default language id. The data, template, binary and zip-tool directories
 * are absolute Windows paths. The data file names are built from DIR_DATA at compile time, so
 * changing DIR_DATA moves all of them.
 */
namespace lorbetro.lib
{
    public static class Constants
    {
        public const string DIR_DATA = "D:\\Delphi\\autorun\\Data";

        public const string DIR_TEMPLATES = "D:\\Delphi\\autorun\\Data\\Vorlagen";

        public const string DIR_BIN = "D:\\Delphi\\autorun\\bin";

        public const string DIR_ZIP = "C:\\Program Files (x86)\\Tools\\";

        public const string fn_BD_DATUM_DAT = DIR_DATA + "\\bd_datum.dat";

        public const string fn_BD_DATUM_TAB = DIR_DATA + "\\bd_datum.tab";

        public const string fn_BD_TRANSLATORS = DIR_DATA + "\\bd_translators.tab";

        public const string fn_BD_OWNERS = DIR_DATA + "\\bd_owners.tab";

        public const string fn_BD_TRANSLATIONS = DIR_DATA + "\\Themenhefte_Master_Textfelder.tab";

        public const string DefaultLangId = "EN";
    }
}
