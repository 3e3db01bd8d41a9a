// Stand-in for Smart Localization's SmartLocalization.SmartCultureInfo (a language's code and names).
using System;

namespace SmartLocalization
{
    [Serializable]
    public class SmartCultureInfo
    {
        public string languageCode;
        public string englishName;
        public string nativeName;

        public SmartCultureInfo()
        {
        }

        public SmartCultureInfo(string languageCode, string englishName, string nativeName)
        {
            this.languageCode = languageCode;
            this.englishName = englishName;
            this.nativeName = nativeName;
        }

        public override string ToString()
        {
            return "[SmartCultureInfo LanguageCode=" + languageCode + ", EnglishName=" + englishName + ", NativeName=" + nativeName + "]";
        }
    }
}
