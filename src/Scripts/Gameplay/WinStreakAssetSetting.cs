/*
 * Keeps a list pairing win-streak reward types with sprites and looks up the sprite for a given
 * type.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Fentaza.Dreamscapes
{
    /// <summary>Icons of the win-streak rewards.</summary>
    [CreateAssetMenu(fileName = "WinStreakAssetSetting", menuName = "Dreamscapes/Win Streak Asset Setting")]
    public class WinStreakAssetSetting : ScriptableObject
    {
        [Serializable]
        public class WinStreakRewardTypeSprite
        {
            public WinStreakRewardType rewardType;
            public Sprite sprite;
        }

        public List<WinStreakRewardTypeSprite> rewardTypeSprites = new List<WinStreakRewardTypeSprite>();

        public Sprite GetWinStreakRewardTypeSprite(WinStreakRewardType rewardType)
        {
            // List.Find stops at the first entry with that type, so a later duplicate is never
            // returned; a type with no entry gives null.
            var entry = rewardTypeSprites.Find(x => x.rewardType == rewardType);
            return entry != null ? entry.sprite : null;
        }
    }
}
