// Stand-in for I2.Loc.LocalizationManager: languages and terms read from Localization/I2Languages.csv beside the program, the current language (kept in PlayerPrefs as "I2 Language", as I2 does), and parameters.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;

namespace I2.Loc
{
    public static class LocalizationManager
    {
        static List<string> languages;
        static Dictionary<string, string[]> terms;
        static string current;

        public static List<ILocalizationParamsManager> ParamManagers = new List<ILocalizationParamsManager>();

        static LocalizationManager()
        {
            Host.onReset += () =>
            {
                current = null;
                ParamManagers.Clear();
            };
        }

        static string DataFile { get { return Path.Combine(AppContext.BaseDirectory, "Localization", "I2Languages.csv"); } }

        public static string CurrentLanguage
        {
            get
            {
                if (current == null)
                {
                    Load();
                    string saved = PlayerPrefs.GetString("I2 Language"), system = Application.systemLanguage.ToString();
                    current = languages.Contains(saved) ? saved : languages.Contains(system) ? system : languages.Contains("English") ? "English" : languages.FirstOrDefault() ?? "";
                }
                return current;
            }
            set
            {
                Load();
                string found = languages.FirstOrDefault(l => l == value) ?? languages.FirstOrDefault(l => SameLanguage(l, value));
                if (found == null || found == CurrentLanguage) return;
                PlayerPrefs.SetString("I2 Language", current = found);
                LocalizeAll(true);
            }
        }

        public static List<string> GetAllLanguages()
        {
            Load();
            return new List<string>(languages);
        }

        public static bool HasLanguage(string Language, bool AllowDiscartingRegion = true)
        {
            Load();
            return languages.Contains(Language) || AllowDiscartingRegion && languages.Any(l => SameLanguage(l, Language));
        }

        static bool SameLanguage(string a, string b)
        {
            return a != null && b != null && string.Equals(WithoutRegion(a), WithoutRegion(b), StringComparison.OrdinalIgnoreCase);
        }

        static string WithoutRegion(string language)
        {
            int i = language.IndexOf('(');
            return (i < 0 ? language : language.Substring(0, i)).Trim();
        }

        public static string GetTermTranslation(string Term) { return GetTranslation(Term); }

        public static string GetTranslation(string Term)
        {
            Load();
            int column = languages.IndexOf(CurrentLanguage);
            if (Term == null || column < 0 || !terms.TryGetValue(Term, out string[] texts) || column >= texts.Length) return null;
            return texts[column];
        }

        /// <summary>
        /// Force is ignored; each call refreshes every live Localize component.
        /// </summary>
        public static void LocalizeAll(bool Force = false)
        {
            foreach (GameObject go in Host.LiveObjects())
                foreach (Component c in go.components.ToArray())
                    if (c is Localize l) l.OnLocalize();
        }

        internal static string ApplyParams(string text)
        {
            if (string.IsNullOrEmpty(text)) return text;
            var sb = new StringBuilder();
            int at = 0;
            while (true)
            {
                int open = text.IndexOf("{[", at, StringComparison.Ordinal);
                int close = open < 0 ? -1 : text.IndexOf("]}", open + 2, StringComparison.Ordinal);
                if (close < 0) break;
                string name = text.Substring(open + 2, close - open - 2);
                string value = ParamManagers.Select(m => m.GetParameterValue(name)).FirstOrDefault(v => v != null);
                sb.Append(text, at, open - at).Append(value ?? text.Substring(open, close + 2 - open));
                at = close + 2;
            }
            return sb.Append(text, at, text.Length - at).ToString();
        }

        static void Load()
        {
            if (languages != null) return;
            languages = new List<string>();
            terms = new Dictionary<string, string[]>();
            if (!File.Exists(DataFile))
            {
                Debug.LogError("I2 Localization: no language data at " + DataFile);
                return;
            }
            List<List<string>> rows = ReadCsv(File.ReadAllText(DataFile));
            if (rows.Count == 0) return;
            languages.AddRange(rows[0].Skip(1));
            foreach (List<string> row in rows.Skip(1))
                if (row.Count > 0 && row[0] != "") terms[row[0]] = row.Skip(1).ToArray();
        }

        static List<List<string>> ReadCsv(string text)
        {
            var rows = new List<List<string>>();
            var row = new List<string>();
            var field = new StringBuilder();
            bool quoted = false, any = false;
            for (int i = 0; i < text.Length; i++)
            {
                char ch = text[i];
                if (quoted)
                {
                    if (ch != '"') field.Append(ch);
                    else if (i + 1 < text.Length && text[i + 1] == '"') field.Append(text[++i]);
                    else quoted = false;
                }
                else if (ch == '"') quoted = any = true;
                else if (ch == ',')
                {
                    row.Add(field.ToString());
                    field.Clear();
                }
                else if (ch == '\n' || ch == '\r')
                {
                    if (ch == '\r' && i + 1 < text.Length && text[i + 1] == '\n') i++;
                    if (any || field.Length > 0 || row.Count > 0)
                    {
                        row.Add(field.ToString());
                        rows.Add(row);
                    }
                    row = new List<string>();
                    field.Clear();
                    any = false;
                }
                else
                {
                    field.Append(ch);
                    any = true;
                }
            }
            if (any || field.Length > 0 || row.Count > 0)
            {
                row.Add(field.ToString());
                rows.Add(row);
            }
            return rows;
        }
    }
}
