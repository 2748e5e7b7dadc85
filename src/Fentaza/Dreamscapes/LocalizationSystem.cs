// The game's languages: the choosable list, setting and saving the current one, the device language, level-number texts.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Zenject;

namespace Fentaza.Dreamscapes
{
    public class LocalizationSystem : IInitializable
    {
        private const string LanguageDataPath = "ScriptableObject/Language Data";
        /// <summary>
        /// Placeholder replaced by the level number in translated texts; ParseFriendLevelCount
        /// falls back to other forms when a text lacks it.
        /// </summary>
        private const string LevelParameter = "{[LEVEL]}";

        [Inject] private PlayerStateDataMutator playerStateDataMutator;
        [Inject] private PlayerLevelProgressSystem playerLevelProgressSystem;

        public List<LanguageData> languageDataList { get; private set; }

        public LocalizationSystem()
        {
            // Starts empty so GetSystemLanguageData can search the list before Initialize has
            // loaded it.
            languageDataList = new List<LanguageData>();
        }

        public void Initialize()
        {
            // Null entries are dropped so the lookups in GetSystemLanguageData can read
            // languageCode without a null check.
            languageDataList = Resources.LoadAll<LanguageData>(LanguageDataPath).Where(x => x != null).ToList();
            // The saved language is applied only when one was saved; otherwise the manager keeps
            // whatever language it already has.
            if (playerStateDataMutator.IsLanguageSaved())
                I2.Loc.LocalizationManager.CurrentLanguageCode = playerStateDataMutator.GetSafeCurrentLanguage();
        }

        public void SetLanguage(string languageCode)
        {
            // An empty code is ignored, so neither the manager nor the saved setting changes.
            if (string.IsNullOrEmpty(languageCode))
                return;
            I2.Loc.LocalizationManager.CurrentLanguageCode = languageCode;
            playerStateDataMutator.SetCurrentLanguage(languageCode);
            I2.Loc.LocalizationManager.LocalizeAll(true);
        }

        public bool SystemLanguageExists()
        {
            return GetSystemLanguageData() != null;
        }

        public void SetAutoSystemLanguage()
        {
            var languageData = GetSystemLanguageData();
            if (languageData != null)
                SetLanguage(languageData.languageCode);
        }

        public string ParseLevelCount(string term)
        {
            return ParseFriendLevelCount(term, ((int)playerLevelProgressSystem.GetLevelValue()).ToString());
        }

        public string ParseFriendLevelCount(string term, string level)
        {
            // Tries three forms in order: replace {[LEVEL]}, else fill {0} through string.Format,
            // else append a space and the level; e.g. "Level" with level "5" gives "Level 5".
            string text = LocalizationWrapper.GetTranslation(term);
            if (text.Contains(LevelParameter))
                return text.Replace(LevelParameter, level);
            if (text.Contains("{0}"))
                return string.Format(text, level);
            return text + " " + level;
        }

        // The choosable language matching the device culture: the exact code first, then the same language.
        private LanguageData GetSystemLanguageData()
        {
            var culture = CultureInfo.CurrentUICulture;
            if (culture == null || string.IsNullOrEmpty(culture.Name))
                return null;
            // First pass matches the whole culture name, ignoring case, e.g. a device in "pt-BR"
            // matches a languageCode of "pt-BR" or "PT-br".
            var exact = languageDataList.Find(x => string.Equals(x.languageCode, culture.Name, System.StringComparison.OrdinalIgnoreCase));
            if (exact != null)
                return exact;
            // Second pass compares only the part of languageCode before the first dash with the
            // culture's two-letter language; e.g. a device in "pt-PT" with no exact entry takes
            // the first "pt-BR" in list order.
            return languageDataList.Find(x => !string.IsNullOrEmpty(x.languageCode)
                && x.languageCode.Split('-')[0].Equals(culture.TwoLetterISOLanguageName, System.StringComparison.OrdinalIgnoreCase));
        }
    }
}
