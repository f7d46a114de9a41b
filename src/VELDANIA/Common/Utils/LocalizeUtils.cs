using System.Collections.Generic;
using UnityEngine;

namespace VELDANIA.Common.Utils
{
    /// <summary>
    /// UI texts by key, read once from the language file in Resources (Localization/vi on a
    /// Vietnamese device, Localization/en otherwise), and the fonts the texts are drawn with.
    /// </summary>
    public class LocalizeUtils
    {
        const string PATH_VI = "Localization/vi";
        const string PATH_EN = "Localization/en";

        private static LocalizeUtils _instance;
        public static LocalizeUtils Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new LocalizeUtils();
                }
                return _instance;
            }
        }

        private Dictionary<string, string> localizeStringData;
        private Font fontBold;
        private Font fontRegular;

        private LocalizeUtils()
        {
            LoadLocalizedText();
            fontBold = new Font { name = "Font_Bold" };
            fontRegular = new Font { name = "Font_Regular" };
        }

        void LoadLocalizedText()
        {
            // Only a Vietnamese system language picks the vi file; every other language uses English.
            string path = Application.systemLanguage == SystemLanguage.Vietnamese ? PATH_VI : PATH_EN;
            TextAsset textAsset = Resources.Load(path) as TextAsset;
            LocalizationData loadasset = JsonUtility.FromJson<LocalizationData>(textAsset.text);

            localizeStringData = new Dictionary<string, string>();
            for (int i = 0; i < loadasset.items.Length; i++)
            {
                localizeStringData.Add(loadasset.items[i].key, loadasset.items[i].value);
            }
        }

        /// <summary>
        /// A missing key returns an empty string, as OnboardingManager's own lookup does.
        /// </summary>
        public string GetLocalizedValue(string key)
        {
            string result = string.Empty;
            if (localizeStringData.ContainsKey(key))
            {
                result = localizeStringData[key];
            }
            return result;
        }

        public Font GetFont(bool isBold)
        {
            return isBold ? fontBold : fontRegular;
        }
    }
}
