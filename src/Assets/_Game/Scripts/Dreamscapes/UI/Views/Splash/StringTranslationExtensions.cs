// A localization term's text in the current language.
namespace Fentaza.Dreamscapes
{
    public static class StringTranslationExtensions
    {
        public static string GetTranslation(this string term)
        {
            return LocalizationWrapper.GetTranslation(term);
        }
    }
}
