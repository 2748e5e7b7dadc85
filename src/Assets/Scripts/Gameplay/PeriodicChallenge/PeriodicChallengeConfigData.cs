// Settings of one periodic challenge: its id and its own try-count ("lives") rules.
namespace Fentaza.Dreamscapes
{
    [System.Serializable]
    public class PeriodicChallengeConfigData
    {
        public string periodicChallengeId = string.Empty;
        /// <summary>Most tries the player can hold.</summary>
        public int maxTryCountAmount = 5;
        /// <summary>Seconds until tries regenerate.</summary>
        public int tryCountRegenTime = 1800;
        /// <summary>Tries given per regeneration.</summary>
        public int tryCountRegenAmount = 1;
        /// <summary>Tries only regenerate while the player has fewer than this.</summary>
        public int tryCountRegenThreshold = 5;
        /// <summary>Coins to refill the tries.</summary>
        public int tryCountCost = 100;
    }
}
