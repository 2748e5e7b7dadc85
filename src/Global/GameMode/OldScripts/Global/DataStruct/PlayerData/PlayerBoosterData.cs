/*
 * Holds the player's shovel and booster state as eighteen obscured reactive properties in six
 * groups of three: a count, a "system" count and an unlocked flag. The groups cover the plain,
 * stripe and area shovels and the stripe-area, rainbow and double-flying boosters. The constructor
 * creates every property, and private setters keep outside code from swapping the property
 * objects. String constants supply storage keys and index strings.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System.Runtime.Serialization;
using UnityEngine;

namespace Fentaza.Dreamscapes
{
    [System.Serializable]
    [DataContract]
    public class PlayerBoosterData
    {
        /// <summary>
        /// The plain shovel keys are complete strings, while the constants below are marked as
        /// prefixes.
        /// </summary>
        public const string PLAYER_BOOSTER_SHOVEL_KEY = "PlayerGameShovel";
        public const string PLAYER_SYSTEM_BOOSTER_SHOVEL_KEY = "PlayerGameSystemShovel";
        public const string PLAYER_BOOSTER_SHOVEL_UNLOCKED_KEY = "PlayerGameShovelUnlock";

        /// <summary>
        /// Each prefix family has a normal, a "system" and an unlock form, matching the three
        /// properties kept per item.
        /// </summary>
        public const string PREFIX_PLAYER_BOOSTER_KEY = "PlayerGameBooster";
        public const string PREFIX_PLAYER_SYSTEM_BOOSTER_KEY = "PlayerGameSystemBooster";
        public const string PREFIX_PLAYER_BOOSTER_UNLOCK_KEY = "PlayerGameBoosterUnlock";

        public const string PREFIX_PLAYER_BOOSTER_NEW_SHOVEL_KEY = "PlayerGameShovelNew";
        public const string PREFIX_PLAYER_SYSTEM_BOOSTER_NEW_SHOVEL_KEY = "PlayerGameSystemShovelNew";
        public const string PREFIX_PLAYER_BOOSTER_NEW_SHOVEL_UNLOCK_KEY = "PlayerGameShovelNewUnlock";
        
        /// <summary>
        /// Booster index strings run from "0" to "2", while the shovel ones below start at "1". The
        /// values "1" and "2" appear in both sets, so an index string alone does not say which item
        /// it names.
        /// </summary>
        public const string BOOSTER_STRIPE_AREA_IDX = "0";
        public const string BOOSTER_RAINBOW_IDX = "1";
        public const string BOOSTER_DOUBLE_FLYING_IDX = "2";
        
        public const string SHOVEL_STRIPE_IDX = "1";
        public const string SHOVEL_AREA_IDX = "2";

        /// <summary>
        /// Every property must be created here; one left out would stay null on a fresh instance
        /// and throw on first use.
        /// </summary>
        public PlayerBoosterData()
        {
            shovel = new ObscuredIntReactiveProperty();
            systemShovel = new ObscuredIntReactiveProperty();
            shovelUnlocked = new ObscuredBoolReactiveProperty();

            shovelStripe = new ObscuredIntReactiveProperty();
            systemShovelStripe = new ObscuredIntReactiveProperty();
            shovelStripeUnlocked = new ObscuredBoolReactiveProperty();

            shovelArea = new ObscuredIntReactiveProperty();
            systemShovelArea = new ObscuredIntReactiveProperty();
            shovelAreaUnlocked = new ObscuredBoolReactiveProperty();

            boosterStripeArea = new ObscuredIntReactiveProperty();
            systemBoosterStripeArea = new ObscuredIntReactiveProperty();
            boosterStripeAreaUnlocked = new ObscuredBoolReactiveProperty();

            boosterRainbow = new ObscuredIntReactiveProperty();
            systemBoosterRainbow = new ObscuredIntReactiveProperty();
            boosterRainbowUnlocked = new ObscuredBoolReactiveProperty();

            boosterDoubleFlying = new ObscuredIntReactiveProperty();
            systemBoosterDoubleFlying = new ObscuredIntReactiveProperty();
            boosterDoubleFlyingUnlocked = new ObscuredBoolReactiveProperty();
        }

        [DataMember]
        public ObscuredIntReactiveProperty shovel { get; private set; }

        [DataMember]
        public ObscuredIntReactiveProperty systemShovel { get; private set; }

        [DataMember]
        public ObscuredBoolReactiveProperty shovelUnlocked { get; private set; }

        [DataMember]
        public ObscuredIntReactiveProperty shovelStripe { get; private set; }

        [DataMember]
        public ObscuredIntReactiveProperty systemShovelStripe { get; private set; }

        [DataMember]
        public ObscuredBoolReactiveProperty shovelStripeUnlocked { get; private set; }

        [DataMember]
        public ObscuredIntReactiveProperty shovelArea { get; private set; }

        [DataMember]
        public ObscuredIntReactiveProperty systemShovelArea { get; private set; }

        [DataMember]
        public ObscuredBoolReactiveProperty shovelAreaUnlocked { get; private set; }

        /// <summary>
        /// The booster groups repeat the shovel layout of count, system count and unlocked flag.
        /// </summary>
        [DataMember]
        public ObscuredIntReactiveProperty boosterStripeArea { get; private set; }

        [DataMember]
        public ObscuredIntReactiveProperty systemBoosterStripeArea { get; private set; }

        [DataMember]
        public ObscuredBoolReactiveProperty boosterStripeAreaUnlocked { get; private set; }

        [DataMember]
        public ObscuredIntReactiveProperty boosterRainbow { get; private set; }

        [DataMember]
        public ObscuredIntReactiveProperty systemBoosterRainbow { get; private set; }

        [DataMember]
        public ObscuredBoolReactiveProperty boosterRainbowUnlocked { get; private set; }

        [DataMember]
        public ObscuredIntReactiveProperty boosterDoubleFlying { get; private set; }

        [DataMember]
        public ObscuredIntReactiveProperty systemBoosterDoubleFlying { get; private set; }

        [DataMember]
        public ObscuredBoolReactiveProperty boosterDoubleFlyingUnlocked { get; private set; }
    }
}
