// Stand-in for Smart Localization's SmartLocalization.LanguageManager: languages are read from
// <Engine.ResourcesPath>/Localization/*.json, one file a language:
// {"languageCode":"en","englishName":"English","nativeName":"English","strings":{"key":"value", ...}}.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;
using UnityEngine;

namespace SmartLocalization
{
    public class LanguageManager : MonoBehaviour
    {
        private static LanguageManager instance;

        private readonly List<SmartCultureInfo> languages = new List<SmartCultureInfo>();
        private readonly Dictionary<string, Dictionary<string, string>> stringsByCode = new Dictionary<string, Dictionary<string, string>>();
        private Dictionary<string, string> currentStrings = new Dictionary<string, string>();

        public bool VerboseLogging;

        public SmartCultureInfo CurrentlyLoadedCulture { get; private set; }

        // Created on first use on its own GameObject, like the real one; gone with it when a level load destroys it.
        public static LanguageManager Instance
        {
            get
            {
                if (instance == null)
                {
                    GameObject go = new GameObject();
                    go.name = "LanguageManager";
                    instance = go.AddComponent<LanguageManager>();
                    instance.LoadLanguages();
                }
                return instance;
            }
        }

        public static void SetDontDestroyOnLoad()
        {
            DontDestroyOnLoad(Instance.gameObject);
        }

        private void LoadLanguages()
        {
            string folder = Engine.ResourcesPath == null ? null : Path.Combine(Engine.ResourcesPath, "Localization");
            if (folder == null || !Directory.Exists(folder))
            {
                Debug.Log("LanguageManager: no language files in " + folder);
                return;
            }
            string[] files = Directory.GetFiles(folder, "*.json");
            System.Array.Sort(files, System.StringComparer.Ordinal);
            foreach (string file in files)
            {
                using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file)))
                {
                    JsonElement root = doc.RootElement;
                    SmartCultureInfo culture = new SmartCultureInfo(
                        root.GetProperty("languageCode").GetString(),
                        root.GetProperty("englishName").GetString(),
                        root.GetProperty("nativeName").GetString());
                    Dictionary<string, string> strings = new Dictionary<string, string>();
                    foreach (JsonProperty p in root.GetProperty("strings").EnumerateObject())
                    {
                        strings[p.Name] = p.Value.GetString();
                    }
                    languages.Add(culture);
                    stringsByCode[culture.languageCode] = strings;
                }
            }
            if (languages.Count > 0)
            {
                ChangeLanguage(stringsByCode.ContainsKey("en") ? "en" : languages[0].languageCode);
            }
        }

        public string GetTextValue(string key)
        {
            string value;
            if (key != null && currentStrings.TryGetValue(key, out value))
            {
                return value;
            }
            if (VerboseLogging)
            {
                Debug.Log("LanguageManager: no text for key '" + key + "' in language " + (CurrentlyLoadedCulture == null ? "(none)" : CurrentlyLoadedCulture.languageCode));
            }
            // In this stub a key with no text gives back the key itself, whereas Smart
            // Localization's LanguageManager gives null.
            return key;
        }

        public void ChangeLanguage(SmartCultureInfo cultureInfo)
        {
            ChangeLanguage(cultureInfo == null ? null : cultureInfo.languageCode);
        }

        public void ChangeLanguage(string languageCode)
        {
            SmartCultureInfo culture = Find(languageCode);
            if (culture == null)
            {
                Debug.Log("LanguageManager: language not supported: " + languageCode);
                return;
            }
            CurrentlyLoadedCulture = culture;
            currentStrings = stringsByCode[culture.languageCode];
            if (VerboseLogging)
            {
                Debug.Log("LanguageManager: loaded language " + culture.languageCode);
            }
        }

        // Texts of a language from elsewhere (a server): they replace the shipped ones with the same keys.
        public void LoadTexts(string languageCode, Dictionary<string, string> texts)
        {
            SmartCultureInfo culture = Find(languageCode);
            if (culture == null)
            {
                return;
            }
            foreach (KeyValuePair<string, string> text in texts)
            {
                stringsByCode[culture.languageCode][text.Key] = text.Value;
            }
        }

        // The supported language matching the system's UI language (the invariant "C" culture is English), or null.
        public SmartCultureInfo GetSupportedSystemLanguage()
        {
            CultureInfo culture = CultureInfo.CurrentUICulture;
            return Find(culture.Equals(CultureInfo.InvariantCulture) ? "en" : culture.TwoLetterISOLanguageName);
        }

        public List<SmartCultureInfo> GetSupportedLanguages()
        {
            return new List<SmartCultureInfo>(languages);
        }

        private SmartCultureInfo Find(string languageCode)
        {
            foreach (SmartCultureInfo culture in languages)
            {
                if (string.Equals(culture.languageCode, languageCode, System.StringComparison.OrdinalIgnoreCase))
                {
                    return culture;
                }
            }
            return null;
        }
    }
}
