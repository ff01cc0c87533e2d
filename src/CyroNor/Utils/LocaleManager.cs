/*
 * Looks up localized text from KEY=value resources embedded in the assembly, loading and caching
 * one table per locale on first use. GetString tries the configured locale, then en, then returns
 * the key itself, and GetInt parses that result, giving 0 when it is not a number.
 */
using System;
using System.Collections.Generic;
using System.IO;
using CyroNor.TunerLife;

namespace CyroNor.Utils
{
    /// <summary>
    /// Texts of Locale/&lt;locale&gt;.txt (KEY=value lines), falling back to en; a missing key
    /// reads as the key itself.
    /// </summary>
    public class LocaleManager
    {
        private static Dictionary<string, Dictionary<string, string>> mTables = new Dictionary<string, Dictionary<string, string>>();

        private static Dictionary<string, string> Table(string locale)
        {
            Dictionary<string, string> table;
            if (mTables.TryGetValue(locale ?? string.Empty, out table))
                return table;
            table = new Dictionary<string, string>();
            // A missing resource still caches an empty table, so that locale's lookup is not
            // retried.
            Stream stream = typeof(LocaleManager).Assembly.GetManifestResourceStream("Locale." + locale + ".txt");
            if (stream != null)
            {
                using (StreamReader reader = new StreamReader(stream))
                {
                    string line;
                    while ((line = reader.ReadLine()) != null)
                    {
                        int eq = line.IndexOf('=');
                        // eq > 0 skips lines without '=' and lines with an empty key. Only the
                        // first '=' splits, so values may contain '=', and a later duplicate key
                        // overwrites an earlier one. Values are not trimmed, and a literal \n
                        // becomes a newline.
                        if (eq > 0)
                            table[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Replace("\\n", "\n");
                    }
                }
            }
            mTables[locale ?? string.Empty] = table;
            return table;
        }

        public static string GetString(string key)
        {
            if (string.IsNullOrEmpty(key))
                return key;
            string value;
            if (Table(AppConfig.locale ?? "en").TryGetValue(key, out value) || Table("en").TryGetValue(key, out value))
                return value;
            return key;
        }

        public static int GetInt(string key)
        {
            int value;
            return int.TryParse(GetString(key), out value) ? value : 0;
        }
    }
}
