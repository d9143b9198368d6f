/*
 * Builds a placeholder-to-text table for one language from a tab-separated file whose first row
 * names the language columns, then answers lookups from it. Column 0 of each row is the
 * placeholder. The text comes from the chosen language's column and falls back to the English
 * column when that cell is blank; a cell holding only "-" yields empty text. The file is read
 * once, in the constructor.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace lorbetro.lib
{
    public class BDTranslator
    {
        private Dictionary<string, string> translations;
        private TLangDef FLangDef;

        public BDTranslator(TLangDef lang)
        {
            FLangDef = lang;
            string filePath = Constants.fn_BD_TRANSLATIONS;
            translations = LoadTranslations(filePath);
        }

        /// <summary>
        /// An unknown placeholder comes back unchanged, so a missing key shows as its own text
        /// rather than failing.
        /// </summary>
        public string GetLL(string placeholder)
        {
            if (translations.ContainsKey(placeholder))
            {
                return translations[placeholder];
            }
            return placeholder; // Return the original placeholder if translation is not found
        }

        private Dictionary<string, string> LoadTranslations(string filePath)
        {
            Dictionary<string, string> translations = new Dictionary<string, string>();
            using (var reader = new StreamReader(filePath))
            {
                int langColumnIndex = 0;
                int enColumnIndex = 0;
                var headerLine = reader.ReadLine()?.Split('\t');
                if (headerLine != null)
                {
                    // Scanning starts at column 1 because column 0 holds placeholders; when the
                    // language is "en", both indexes point at the same column.
                    for (int i = 1; i < headerLine.Length; i++)
                    {
                        // Both sides are lowered, so the header may be written in either case.
                        if (headerLine[i].Trim().ToLower() == FLangDef.Identifier.Trim().ToLower())
                        {
                            langColumnIndex = i;
                        }
                        if (headerLine[i].Trim().ToLower() == "en")
                        {
                            enColumnIndex = i;
                        }
                    }

                    // Zero means the header was not found, since column 0 is never matched; an
                    // empty file skips this check and yields an empty table.
                    if (langColumnIndex == 0 || enColumnIndex == 0)
                    {
                        throw new Exception("Sprache " + FLangDef.Identifier + " oder Standardsprache EN nicht konfiguriert");
                    }
                }


                while (!reader.EndOfStream)
                {
                    var line = reader.ReadLine().Split('\t');

                    // Rows with a single field, blank lines included, are skipped. Example: header
                    // "key\tde\ten" with language de picks columns 1 and 2; row "X\t\tHello" maps
                    // X to "Hello", and row "X\t-\tHello" maps X to "".
                    if (line.Length > 1)
                    {
                        string placeholder = line[0];
                        string translation = line[enColumnIndex].Trim();
                        string overrideTranslation = line[langColumnIndex].Trim();

                        if (overrideTranslation == "-")
                        {
                            overrideTranslation = "";
                        }
                        else if (overrideTranslation == "")
                        {
                            overrideTranslation = translation;
                        }

                        // Dictionary.Add throws on a repeated placeholder, so each placeholder may
                        // appear in only one row.
                        translations.Add(placeholder, overrideTranslation);
                    }
                }
            }
            return translations;
        }


}
}
