/*
 * Kinds of prize, each tagged with a StringValue that repeats its own name.
 */
using CodeBureau;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Fentaza.Dreamscapes
{
    /// <summary>
    /// StringEnumConverter makes Json.NET write and read these as member names instead of numbers,
    /// so renaming a member changes its JSON form and old text would no longer match.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum IAPPrizeType
    {
        /// <summary>
        /// Each StringValue equals the member name, so lookups through CodeBureau and the JSON form
        /// agree.
        /// </summary>
        [StringValue("COIN")]
        COIN,

        [StringValue("LIFE")]
        LIFE,

        [StringValue("BOOSTER_RAINBOW")]
        BOOSTER_RAINBOW,

        [StringValue("BOOSTER_STRIPE_AREA")]
        BOOSTER_STRIPE_AREA,

        [StringValue("BOOSTER_DOUBLE_FLYING")]
        BOOSTER_DOUBLE_FLYING,

        [StringValue("BOOSTER_SHOVEL")]
        BOOSTER_SHOVEL,

        [StringValue("BOOSTER_SHOVEL_STRIPE")]
        BOOSTER_SHOVEL_STRIPE,

        [StringValue("BOOSTER_SHOVEL_AREA")]
        BOOSTER_SHOVEL_AREA,

        [StringValue("UNLIMITED_LIVES")]
        UNLIMITED_LIVES,

        [StringValue("REPLENISH_LIFE")]
        REPLENISH_LIFE,

        [StringValue("SPECIAL_LIFE")]
        SPECIAL_LIFE
    }
}
