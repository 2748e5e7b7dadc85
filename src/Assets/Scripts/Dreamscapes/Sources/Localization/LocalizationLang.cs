/*
 * Supported languages, each mapped through StringValue to a language tag. The debug member maps to
 * "Debug", and en_US maps to the hyphenated "en-US" because a hyphen cannot appear in an
 * identifier.
 */
using CodeBureau;

namespace Fentaza.Dreamscapes
{
    public enum LocalizationLang
    {
        [StringValue("Debug")]
        debug,

        [StringValue("en-US")]
        en_US,

        [StringValue("zh")]
        zh,

        [StringValue("id")]
        id,

        [StringValue("de")]
        de,
        
        [StringValue("es")]
        es,

        [StringValue("fr")]
        fr,
        
        [StringValue("it")]
        it,
        
        [StringValue("th")]
        th,
        
    }
}
