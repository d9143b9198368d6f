/*
 * Holds static helpers shared across the library. One is a lazily loaded, process-wide table that
 * maps keys to dates, read from a tab-separated file. Cursor-style splitters return the front
 * token of a ref string and leave the rest in it. Text helpers strip tags, clean file names, and
 * replace either the first or every occurrence of a substring.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Linq;
using System.Text.RegularExpressions;
using System.IO;

namespace lorbetro.lib
{
    public class LorbeTro
    {

        /// <summary>
        /// Stays null until the first load; once assigned it is never reloaded, even when reading
        /// the file failed and left it empty.
        /// </summary>
        private static Dictionary<string, DateTime> BDDATES;

        public static void LoadBDDATES()
        {
            if (BDDATES == null)
            {
                string filePath = Constants.fn_BD_DATUM_TAB;

                // Assigned before the try block, so an IOException still leaves an empty, non-null
                // table, and later calls do not retry.
                BDDATES = new Dictionary<string, DateTime>();

                try
                {
                    using (StreamReader sr = new StreamReader(filePath))
                    {
                        while (!sr.EndOfStream)
                        {
                            string[] parts = sr.ReadLine().Split('\t');
                            // Only lines with exactly two tab-separated fields count, and the date
                            // must match dd.MM.yyyy; a repeated key keeps the later line's date.
                            if (parts.Length == 2)
                            {
                                string key = parts[0];
                                DateTime value;
                                if (DateTime.TryParseExact(parts[1], "dd.MM.yyyy", null, System.Globalization.DateTimeStyles.None, out value))
                                {
                                    BDDATES[key] = value;
                                }
                                else
                                {
                                    Console.WriteLine("Error: Unable to parse date for key '" + key + "'.");
                                }
                            }
                            else
                            {
                                Console.WriteLine("Error: Invalid line format.");
                            }
                        }
                    }
                }
                catch (IOException e)
                {
                    Console.WriteLine("Error: " + e.Message);
                }

                // Retrieve and print the value for key "0182"
                if (BDDATES.ContainsKey("0182"))
                {
                    DateTime storedDate = BDDATES["0182"];
                    Console.WriteLine("BDNR: 0182, Datum: " + storedDate.ToShortDateString());
                }
            }
        }

        /// <summary>
        /// Returns the shared dictionary itself, so any change a caller makes is seen by every
        /// other user of the table.
        /// </summary>
        public static Dictionary<string, DateTime> GetBdDates()
        {
            LoadBDDATES();
            return BDDATES;
        }

        /// <summary>
        /// Keys match as exact strings, so "182" and "0182" are different keys.
        /// </summary>
        public static bool IsBDNR(String BDNR)
        {
            if (BDDATES == null)
            {
                LoadBDDATES();
            }
            if (BDDATES.ContainsKey(BDNR)) return true;
            return false;
        }

        /// <summary>
        /// Example: value "a\tb\tc" returns "a" and leaves "b\tc". With no delimiter the whole
        /// string is returned and value becomes empty, which ends caller loops that run while value
        /// is non-empty.
        /// </summary>
        public static string GetStrDelim(ref string value, char delimiter)
        {
            string result = string.Empty;

            int delimiterIndex = value.IndexOf(delimiter);
            if (delimiterIndex >= 0)
            {
                result = value.Substring(0, delimiterIndex);
                value = value.Substring(delimiterIndex + 1);
            }
            else
            {
                result = value;
                value = string.Empty;
            }

            return result;
        }
        public static string GetStr(ref string value)
        {
            return GetStrDelim(ref value, '\t');
        }

        public static string GetSharp(ref string value)
        {
            return GetStrDelim(ref value, '#');
        }

        /// <summary>
        /// Numbers sit back to back without separators: four characters are taken, or five when the
        /// fifth is 'a' or 'b'. Example: "0182a0183" returns "0182a" and leaves "0183"; four or
        /// fewer characters are taken whole.
        /// </summary>
        public static string GetNum(ref string value)
        {
            string result;
            if (value.Length <= 4)
            {
                result = value;
                value = string.Empty;
            }
            else
            {
                if (value[4] == 'a' || value[4] == 'b')
                {
                    result = value.Substring(0, 5);
                    value = value.Substring(5);
                }
                else
                {
                    result = value.Substring(0, 4);
                    value = value.Substring(4);
                }
            }



            return result;
        }

        public static string StripHtml(string input)
        {
            // The non-greedy pattern removes each "<...>" span separately; a "<" with no later ">"
            // on the same line stays, because "." does not match a newline.
            return Regex.Replace(input, "<.*?>", String.Empty);
        }

        /// <summary>
        /// Each invalid character becomes '_', so the length is kept; the platform's Path rules
        /// decide which characters are invalid.
        /// </summary>
        public static string CleanUpFileName(string input)
        {
            char[] invalidChars = Path.GetInvalidFileNameChars();

            StringBuilder cleanName = new StringBuilder(input.Length);

            foreach (char c in input)
            {
                if (Array.IndexOf(invalidChars, c) >= 0)
                {
                    cleanName.Append('_');
                }
                else
                {
                    cleanName.Append(c);
                }
            }

            return cleanName.ToString();
        }

        /// <summary>
        /// R and fnR replace only the first occurrence; an empty search_for matches at position 0,
        /// so replace_with is put in front.
        /// </summary>
        public static void R(ref string input, string search_for, string replace_with)
        {
            int position = input.IndexOf(search_for);
            if (position >= 0)
            {
                input = input.Substring(0, position) + replace_with + input.Substring(position + search_for.Length);
            }
        }

        public static string fnR(string input, string search_for, string replace_with)
        {
            int position = input.IndexOf(search_for);
            if (position >= 0)
            {
                return input.Substring(0, position) + replace_with + input.Substring(position + search_for.Length);

            }
            return input;
        }

        /// <summary>
        /// RA and fnRA replace every occurrence through string.Replace, which throws on an empty
        /// search_for.
        /// </summary>
        public static void RA(ref string input, string search_for, string replace_with)
        {
            input = input.Replace(search_for, replace_with);
        }

        public static string fnRA(string input, string search_for, string replace_with)
        {
            return input.Replace(search_for, replace_with);
        }

    }
}
