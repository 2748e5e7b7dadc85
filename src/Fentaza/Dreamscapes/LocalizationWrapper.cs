// Static access to the translations (I2 Localization); a missing term reads as the term itself.
namespace Fentaza.Dreamscapes
{
    /// <summary>
    /// Each lookup returns an empty string for a null or empty key. When I2 gives back null or
    /// empty, it returns the key as passed, without its category prefix, so a missing term shows as
    /// its own key instead of a blank label.
    /// </summary>
    public static class LocalizationWrapper
    {
        private const string SplashCategory = "Splash/";
        private const string IAPTitleCategory = "IAP/title/";

        public static string GetTranslation(string term, bool fixForRTL = true)
        {
            if (string.IsNullOrEmpty(term))
                return string.Empty;
            string translation = I2.Loc.LocalizationManager.GetTranslation(term, fixForRTL);
            return string.IsNullOrEmpty(translation) ? term : translation;
        }

        public static string GetSplashTranslation(string key, bool fixForRTL = true)
        {
            if (string.IsNullOrEmpty(key))
                return string.Empty;
            // The category is prefixed to make the lookup term: key "title" looks up
            // "Splash/title". If that misses, the next line returns just "title".
            string translation = I2.Loc.LocalizationManager.GetTranslation(SplashCategory + key, fixForRTL);
            return string.IsNullOrEmpty(translation) ? key : translation;
        }

        // The shop title of an IAP product, by its product id.
        public static string GetIAPTitleTranslation(string iapId, bool fixForRTL = true)
        {
            if (string.IsNullOrEmpty(iapId))
                return string.Empty;
            // An id "coins_1" looks up "IAP/title/coins_1" and falls back to "coins_1".
            string translation = I2.Loc.LocalizationManager.GetTranslation(IAPTitleCategory + iapId, fixForRTL);
            return string.IsNullOrEmpty(translation) ? iapId : translation;
        }
    }
}
