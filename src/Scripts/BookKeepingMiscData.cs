/*
 * Holds miscellaneous reward, dialogue and click-log fields for analytics, and decides from the
 * player's level and two config values when the rate-us prompt is due.
 */
using Zenject;

namespace Fentaza.Dreamscapes
{
	public class BookKeepingMiscData
	{
        [Inject] private PlayerLevelProgressSystem playerLevelProgressSystem;
        [Inject] private GameConfigGetter gameConfigGetter;
        
		public int rewardDay_coinGet;
		public int rewardDay_clown;
        
        public bool firstDialogue_isSkipped;
        public bool dialogue_isSkipped;
        public string dialogueQuestId;
        
        public AnalyticsConst.ClickLogPageId clickLog_pageId;
        public AnalyticsConst.ClickLogSource clickLog_source;

        public BookKeepingMiscData()
		{
			
		}

        /// <summary>
        /// True at the start level and every step levels after it. With start 10 and step 5, level
        /// 10 gives (10 - 5) / 5 = 1 and level 15 gives 2, both true, while level 12 gives 1.4 and
        /// fails. Both config values are truncated to int first.
        /// </summary>
        public bool ShouldShowRateUs()
        {
            float currentLevel = playerLevelProgressSystem.GetLevelValue();
            float startLevel = (int)gameConfigGetter.GameConfig_Misc_GetRateUsStartLevel().Value;
            float step = (int)gameConfigGetter.GameConfig_Misc_GetRateUsRepeatLevel().Value;

            if (currentLevel >= startLevel)
            {
                float value = ((currentLevel - (startLevel - step)) / step);

                bool isDivisible = false;

                if (value >= 0)
                {
                    isDivisible = value == (int) value;
                }
                
                return isDivisible;
            }
            
            return false;
        }
	}

}
