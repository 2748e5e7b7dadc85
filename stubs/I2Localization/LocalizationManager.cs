// Stand-in for I2 Localization (I2.Loc): languages and terms from Resources "I2Languages" ({"languages": [...], "terms": {term: {language: text}}}).
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace I2.Loc
{
    public static class LocalizationManager
    {
        const string PrefsKey = "I2 Language";
        static Dictionary<string, Dictionary<string, string>> terms;
        static List<string> languages;
        static string current;

        public delegate void OnLocalizeCallback();
        public static event OnLocalizeCallback OnLocalizeEvent;

        // A new start (EngineHost.Start) reads the languages and the saved choice again.
        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
        static void ResetState() { terms = null; languages = null; current = null; OnLocalizeEvent = null; }

        static void Load()
        {
            if (terms != null) return;
            terms = new Dictionary<string, Dictionary<string, string>>();
            languages = new List<string>();
            var asset = Resources.Load<TextAsset>("I2Languages");
            if (asset == null) return;
            var source = JObject.Parse(asset.text);
            languages.AddRange(source["languages"]?.Values<string>() ?? Enumerable.Empty<string>());
            foreach (var term in ((JObject)source["terms"] ?? new JObject()).Properties())
                terms[term.Name] = ((JObject)term.Value).Properties().ToDictionary(p => p.Name, p => (string)p.Value);
        }

        public static string CurrentLanguage
        {
            get
            {
                Load();
                if (current == null)
                {
                    var saved = PlayerPrefs.GetString(PrefsKey, "");
                    current = HasLanguage(saved) ? saved : languages.FirstOrDefault() ?? "";
                }
                return current;
            }
            set
            {
                Load();
                if (!HasLanguage(value) || value == current) return;
                current = value;
                PlayerPrefs.SetString(PrefsKey, value);
                LocalizeAll();
            }
        }

        public static string CurrentLanguageCode { get => GetLanguageCode(CurrentLanguage); set => CurrentLanguage = GetLanguageFromCode(value); }

        public static bool HasLanguage(string language) { Load(); return !string.IsNullOrEmpty(language) && languages.Contains(language); }
        // A language's name is its code, as the game has them ("en-US", "zh"...).
        public static string GetLanguageCode(string language) => language;
        public static string GetLanguageFromCode(string code) => code;

        // Full term names whose category (the part before the last '/') is the given one; every term when null.
        public static List<string> GetTermsList(string category = null)
        {
            Load();
            if (string.IsNullOrEmpty(category)) return terms.Keys.ToList();
            return terms.Keys.Where(t => t.LastIndexOf('/') is int i && i >= 0 && t.Substring(0, i) == category).ToList();
        }

        // The text in the current language, else in the first language that has one; null for an unknown term.
        public static string GetTranslation(string term, bool fixForRTL = true, int maxLineLengthForRTL = 0, bool ignoreRTLnumbers = true, bool applyParameters = false, GameObject localParametersRoot = null, string overrideLanguage = null)
        {
            Load();
            if (string.IsNullOrEmpty(term) || !terms.TryGetValue(term, out var texts)) return null;
            if (texts.TryGetValue(overrideLanguage ?? CurrentLanguage, out var text) && !string.IsNullOrEmpty(text)) return text;
            return languages.Select(l => texts.TryGetValue(l, out var t) ? t : null).FirstOrDefault(t => !string.IsNullOrEmpty(t));
        }

        public static string GetTermTranslation(string term) => GetTranslation(term);

        public static void LocalizeAll(bool force = false) => OnLocalizeEvent?.Invoke();
    }

    // Shows a term's translation on the Text (or TextMeshPro text) of its GameObject, again whenever the language changes.
    public class Localize : MonoBehaviour
    {
        [SerializeField] string mTerm = string.Empty;

        public string Term { get => mTerm; set => SetTerm(value); }

        public void SetTerm(string primary)
        {
            mTerm = primary;
            OnLocalize();
        }

        public void OnLocalize(bool force = false)
        {
            var translation = LocalizationManager.GetTranslation(mTerm);
            if (translation == null) return;
            var text = GetComponent<UnityEngine.UI.Text>();
            if (text != null) { text.text = translation; return; }
            var tmp = GetComponent<TMPro.TMP_Text>();
            if (tmp != null) tmp.text = translation;
        }

        void Localized() => OnLocalize();
        void OnEnable() { LocalizationManager.OnLocalizeEvent += Localized; OnLocalize(); }
        void OnDisable() => LocalizationManager.OnLocalizeEvent -= Localized;
    }
}
