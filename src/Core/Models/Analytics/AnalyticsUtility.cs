/*
 * Maps gameplay values onto the analytics enums used for logging. Three switches translate a
 * BoosterType into a coin-usage goal, a booster value and an IAP source, which share member names
 * and each fall back to SHOVEL. ConvertClickLogData turns a UI state change into a page id and
 * source pair. GetBombComboType names a two-bomb combo regardless of argument order, and three
 * parsers read numbers out of a hyphen-separated quest id. The members keep no state and read only
 * their arguments and the AnalyticsConst tables.
 */
using Fentaza.Dreamscapes.UI;
using Zenject;

namespace Fentaza.Dreamscapes
{
    public static class AnalyticsUtility
    {
        /// <summary>
        /// STRIPE_AREA, RAINBOW and DOUBLE_FLYING map to the MUSICIAN_WIZARD, CLOWN and
        /// DOUBLE_ARCHER names, while the three shovel boosters keep their own names. Any other
        /// booster value is reported as SHOVEL.
        /// </summary>
        public static AnalyticsConst.CoinUsageGoal Booster_GetCoinUsageBooster(BoosterType boosterType)
        {
            switch (boosterType)
            {
                case BoosterType.STRIPE_AREA:
                    return AnalyticsConst.CoinUsageGoal.MUSICIAN_WIZARD;
                case BoosterType.RAINBOW:
                    return AnalyticsConst.CoinUsageGoal.CLOWN;
                case BoosterType.DOUBLE_FLYING:
                    return AnalyticsConst.CoinUsageGoal.DOUBLE_ARCHER;
                case BoosterType.SHOVEL:
                    return AnalyticsConst.CoinUsageGoal.SHOVEL;
                case BoosterType.SHOVEL_STRIPE:
                    return AnalyticsConst.CoinUsageGoal.SHOVEL_STRIPE;
                case BoosterType.SHOVEL_AREA:
                    return AnalyticsConst.CoinUsageGoal.SHOVEL_AREA;
                default:
                    return AnalyticsConst.CoinUsageGoal.SHOVEL;
            }
        }

        /// <summary>
        /// Uses the same mapping as Booster_GetCoinUsageBooster, but into BoosterValueType. Keep
        /// both switches and IAP_GetIAPSourceForBooster in step when a booster is added, because an
        /// unlisted booster falls into the SHOVEL default in all three.
        /// </summary>
        public static AnalyticsConst.BoosterValueType Booster_GetBoosterAnalyticsType(BoosterType boosterType)
        {
            switch (boosterType)
            {
                case BoosterType.STRIPE_AREA:
                    return AnalyticsConst.BoosterValueType.MUSICIAN_WIZARD;
                case BoosterType.RAINBOW:
                    return AnalyticsConst.BoosterValueType.CLOWN;
                case BoosterType.DOUBLE_FLYING:
                    return AnalyticsConst.BoosterValueType.DOUBLE_ARCHER;
                case BoosterType.SHOVEL:
                    return AnalyticsConst.BoosterValueType.SHOVEL;
                case BoosterType.SHOVEL_STRIPE:
                    return AnalyticsConst.BoosterValueType.SHOVEL_STRIPE;
                case BoosterType.SHOVEL_AREA:
                    return AnalyticsConst.BoosterValueType.SHOVEL_AREA;
                default:
                    return AnalyticsConst.BoosterValueType.SHOVEL;
            }
        }

        /// <summary>
        /// Returns null when the target state has no entry in ClickLogPageIdMap, so only mapped
        /// pages produce click-log data.
        /// </summary>
        public static ClickLogData ConvertClickLogData(EnumState targetState, EnumState prevState)
        {
            if (AnalyticsConst.TranslateString.ClickLogPageIdMap.ContainsKey(targetState))
            {
                AnalyticsConst.ClickLogPageId pageId = AnalyticsConst.TranslateString.ClickLogPageIdMap[targetState];
                // TOP_BAR is the source unless one of the two rules below replaces it.
                AnalyticsConst.ClickLogSource source = AnalyticsConst.ClickLogSource.TOP_BAR;
                // A mapped previous state takes precedence over the coin-shop rule. For example,
                // opening COIN_SHOP from a state found in ClickLogSourceMap logs that state's
                // source rather than NOT_ENOUGH_COIN.
                if (AnalyticsConst.TranslateString.ClickLogSourceMap.ContainsKey(prevState))
                {
                    source = AnalyticsConst.TranslateString.ClickLogSourceMap[prevState];
                }
                else if (pageId == AnalyticsConst.ClickLogPageId.COIN_SHOP)
                {
                    source = AnalyticsConst.ClickLogSource.NOT_ENOUGH_COIN;
                }
                return new ClickLogData(pageId, source);
            }
            return null;
        }

        /// <summary>
        /// Tests the ten unordered pairs of WIZARD, MUSICIAN, ARCHER and CLOWN in a fixed order and
        /// returns the first match. Each check accepts either order, so WIZARD with MUSICIAN gives
        /// MUSICIAN_WIZARD whichever bomb comes first. Any other pair is reported as ARCHER_ARCHER.
        /// </summary>
        public static AnalyticsConst.BombType GetBombComboType(ExplosiveTile bomb1, ExplosiveTile bomb2)
        {
            if (CheckBombsComboExplosionTypes(bomb1, bomb2, AnalyticsConst.BombType.WIZARD, AnalyticsConst.BombType.WIZARD))
            {
                return AnalyticsConst.BombType.WIZARD_WIZARD;
            }

            if (CheckBombsComboExplosionTypes(bomb1, bomb2, AnalyticsConst.BombType.MUSICIAN, AnalyticsConst.BombType.WIZARD))
            {
                return AnalyticsConst.BombType.MUSICIAN_WIZARD;
            }

            if (CheckBombsComboExplosionTypes(bomb1, bomb2, AnalyticsConst.BombType.MUSICIAN, AnalyticsConst.BombType.MUSICIAN))
            {
                return AnalyticsConst.BombType.MUSICIAN_MUSICIAN;
            }

            if (CheckBombsComboExplosionTypes(bomb1, bomb2, AnalyticsConst.BombType.ARCHER, AnalyticsConst.BombType.WIZARD))
            {
                return AnalyticsConst.BombType.ARCHER_WIZARD;
            }

            if (CheckBombsComboExplosionTypes(bomb1, bomb2, AnalyticsConst.BombType.ARCHER, AnalyticsConst.BombType.MUSICIAN))
            {
                return AnalyticsConst.BombType.ARCHER_MUSICIAN;
            }

            if (CheckBombsComboExplosionTypes(bomb1, bomb2, AnalyticsConst.BombType.ARCHER, AnalyticsConst.BombType.ARCHER))
            {
                return AnalyticsConst.BombType.ARCHER_ARCHER;
            }

            if (CheckBombsComboExplosionTypes(bomb1, bomb2, AnalyticsConst.BombType.CLOWN, AnalyticsConst.BombType.WIZARD))
            {
                return AnalyticsConst.BombType.CLOWN_WIZARD;
            }

            if (CheckBombsComboExplosionTypes(bomb1, bomb2, AnalyticsConst.BombType.CLOWN, AnalyticsConst.BombType.MUSICIAN))
            {
                return AnalyticsConst.BombType.CLOWN_MUSICIAN;
            }

            if (CheckBombsComboExplosionTypes(bomb1, bomb2, AnalyticsConst.BombType.CLOWN, AnalyticsConst.BombType.ARCHER))
            {
                return AnalyticsConst.BombType.CLOWN_ARCHER;
            }

            if (CheckBombsComboExplosionTypes(bomb1, bomb2, AnalyticsConst.BombType.CLOWN, AnalyticsConst.BombType.CLOWN))
            {
                return AnalyticsConst.BombType.CLOWN_CLOWN;
            }
            return AnalyticsConst.BombType.ARCHER_ARCHER;
        }
        /// <summary>
        /// True when the two bombs' analytics types equal the two targets in either order. Both
        /// bombs must be non-null because their fields are read directly.
        /// </summary>
        static bool CheckBombsComboExplosionTypes(ExplosiveTile bomb1, ExplosiveTile bomb2,
            AnalyticsConst.BombType targetType1, AnalyticsConst.BombType targetType2)
        {
            AnalyticsConst.BombType type1 = bomb1.analytics_bombType;
            AnalyticsConst.BombType type2 = bomb2.analytics_bombType;
            return (type1.Equals(targetType1) && type2.Equals(targetType2))
                   || (type2.Equals(targetType1) && type1.Equals(targetType2));
        }

        /// <summary>
        /// Quest ids are read as three hyphen-separated parts: an "A"-prefixed area, a "D"-prefixed
        /// day and a plain quest number. For example, "A3-D2-5" gives area 3, day 2 and quest 5.
        /// Every "A" in the first part is removed, not only a leading one. int.Parse throws
        /// FormatException if the remaining text is not a number.
        /// </summary>
        public static int GetAreaFromQuestID(string questID)
        {
            return int.Parse(questID.Split('-')[0].Replace("A", string.Empty));
        }
        /// <summary>
        /// Reads the second part, so an id without a hyphen throws IndexOutOfRangeException before
        /// parsing.
        /// </summary>
        public static int GetDayFromQuestID(string questID)
        {
            return int.Parse(questID.Split('-')[1].Replace("D", string.Empty));
        }

        /// <summary>
        /// Takes the third part as it is. An id with fewer than three parts throws
        /// IndexOutOfRangeException.
        /// </summary>
        public static int GetQuestNumberFromQuestID(string questID)
        {
            return int.Parse(questID.Split('-')[2]);
        }
        /// <summary>
        /// IAP counterpart of the two booster mappings, with the same member names and the same
        /// SHOVEL fallback.
        /// </summary>
        public static AnalyticsConst.IAPSource IAP_GetIAPSourceForBooster(BoosterType boosterType)
        {
            switch (boosterType)
            {
                case BoosterType.STRIPE_AREA:
                    return AnalyticsConst.IAPSource.MUSICIAN_WIZARD;
                case BoosterType.RAINBOW:
                    return AnalyticsConst.IAPSource.CLOWN;
                case BoosterType.DOUBLE_FLYING:
                    return AnalyticsConst.IAPSource.DOUBLE_ARCHER;
                case BoosterType.SHOVEL:
                    return AnalyticsConst.IAPSource.SHOVEL;
                case BoosterType.SHOVEL_STRIPE:
                    return AnalyticsConst.IAPSource.SHOVEL_STRIPE;
                case BoosterType.SHOVEL_AREA:
                    return AnalyticsConst.IAPSource.SHOVEL_AREA;
                default:
                    return AnalyticsConst.IAPSource.SHOVEL;
            }
        }
    }

    /// <summary>
    /// Page id and source pair built by ConvertClickLogData and sent through ClickLogSignal.
    /// </summary>
    public class ClickLogData
    {
        public AnalyticsConst.ClickLogPageId pageId;
        public AnalyticsConst.ClickLogSource source;

        public ClickLogData(AnalyticsConst.ClickLogPageId pageId, AnalyticsConst.ClickLogSource source)
        {
            this.pageId = pageId;
            this.source = source;
        }
    }
}
