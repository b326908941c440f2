// Stand-in for Smart Localization (the localization plug-in): the languages ship as plain text in
// Resources/Localization/ next to the program: Languages.txt holds one culture a line
// (languageCode|englishName|nativeName|isRightToLeft), Language.<languageCode>.txt one key=value a line.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

namespace SmartLocalization
{
    public class SmartCultureInfo
    {
        public string languageCode, englishName, nativeName;
        public bool isRightToLeft;
    }

    public delegate void ChangeLanguageEventHandler(LanguageManager thisLanguageManager);

    /// <summary>
    /// A plain class here, made on the first read of Instance and never attached to a GameObject,
    /// whereas Smart Localization's LanguageManager is a MonoBehaviour singleton that lives on its
    /// own GameObject.
    /// </summary>
    public class LanguageManager
    {
        static LanguageManager instance;
        static readonly string folder = Path.Combine(AppContext.BaseDirectory, "Resources", "Localization");

        readonly List<SmartCultureInfo> languages = new List<SmartCultureInfo>();
        readonly Dictionary<string, string> texts = new Dictionary<string, string>();

        public event ChangeLanguageEventHandler OnChangeLanguage;

        public SmartCultureInfo CurrentlyLoadedCulture { get; private set; }

        public static LanguageManager Instance => instance ?? (instance = new LanguageManager());

        public static bool HasInstance => instance != null;

        LanguageManager()
        {
            foreach (string line in File.ReadAllLines(Path.Combine(folder, "Languages.txt")))
            {
                string[] f = line.Split('|');
                languages.Add(new SmartCultureInfo { languageCode = f[0], englishName = f[1], nativeName = f[2], isRightToLeft = bool.Parse(f[3]) });
            }
            ChangeLanguage(languages[0]);
        }

        public List<SmartCultureInfo> GetSupportedLanguages() => languages;

        public List<string> GetAllKeys() => new List<string>(texts.Keys);

        // Null when the loaded language has no text for the key.
        public string GetTextValue(string key) => texts.TryGetValue(key, out string value) ? value : null;

        public void ChangeLanguage(string languageCode)
        {
            SmartCultureInfo culture = languages.Find(c => c.languageCode == languageCode);
            if (culture == null)
            {
                Debug.LogError("Language not supported: " + languageCode);
                return;
            }
            ChangeLanguage(culture);
        }

        public void ChangeLanguage(SmartCultureInfo cultureInfo)
        {
            texts.Clear();
            foreach (string line in File.ReadAllLines(Path.Combine(folder, "Language." + cultureInfo.languageCode + ".txt")))
            {
                int i = line.IndexOf('=');
                texts[line.Substring(0, i)] = line.Substring(i + 1);
            }
            CurrentlyLoadedCulture = cultureInfo;
            OnChangeLanguage?.Invoke(this);
        }

        // The device's UI culture (by full name or language) when it ships, else null.
        public SmartCultureInfo GetDeviceCultureIfSupported()
        {
            CultureInfo ui = CultureInfo.CurrentUICulture;
            return languages.Find(c => c.languageCode == ui.Name || c.languageCode == ui.TwoLetterISOLanguageName);
        }
    }
}

namespace SmartLocalization.Changers { }
