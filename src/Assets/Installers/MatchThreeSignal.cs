// The signals of a match-three level (declared by MatchThreeInstaller; EndPlaySignal by GlobalInitInstaller).
using System.Collections.Generic;
using UnityEngine;
using Zenject;

namespace Fentaza.Dreamscapes.MatchThreeSignal
{
    /// <summary>
    /// Each class here is a Zenject signal. Its generic arguments after the class itself are the
    /// payload, passed in that order to every listener. A signal with no further argument carries
    /// nothing.
    /// </summary>
    public class GoalRefreshSignal : Signal<GoalRefreshSignal, AbstractAssetData> { }
    public class PlayerFirstMoveSignal : Signal<PlayerFirstMoveSignal> { }
    public class PlayerLoseSignal : Signal<PlayerLoseSignal> { }
    public class PlayOnTriggerSignal : Signal<PlayOnTriggerSignal> { }
    public class PlayOnSelectedSignal : Signal<PlayOnSelectedSignal, AnalyticsConst.PlayOnSelection> { }
    /// <summary>
    /// LoadoutBonusRewardSystem fires this with source LOADOUT_ADS and the number of moves it added
    /// to the rule's currentProgress.
    /// </summary>
    public class AddBonusMoveSignal : Signal<AddBonusMoveSignal, AnalyticsConst.AddBonusMoveSource, int> { }
    public class UseBoosterRvSignal : Signal<UseBoosterRvSignal> { }
    public class TileSpawnedSignal : Signal<TileSpawnedSignal, Tile> { }
    public class TileHpChangedSignal : Signal<TileHpChangedSignal, Tile, int, int> { }
    /// <summary>
    /// Listeners receive a TileEntityData next to the despawned tile, so they can read entity data
    /// without asking the tile for it.
    /// </summary>
    public class TileDespawnedSignal : Signal<TileDespawnedSignal, Tile, TileEntityData> { }
    public class TileDecorationDespawnedSignal : Signal<TileDecorationDespawnedSignal, Tile> { }
    public class TileGatherSignal : Signal<TileGatherSignal, Tile> { }
    public class TilePickedSignal : Signal<TilePickedSignal, Tile, bool> { }
    public class EntityDespawnedSignal : Signal<EntityDespawnedSignal, EntityBehaviour> { }
    public class SugarRushBeginSignal : Signal<SugarRushBeginSignal> { }
    public class SugarRushEndSignal : Signal<SugarRushEndSignal> { }
    public class ReshuffleBeginSignal : Signal<ReshuffleBeginSignal> { }
    public class ReshuffleEndSignal : Signal<ReshuffleEndSignal> { }
    public class BonusCoinSpawnedSignal : Signal<BonusCoinSpawnedSignal, int, Transform> { }
    /// <summary>
    /// HammerSuggestionSystem fires this with true to suggest the hammer and false to withdraw it.
    /// It fires only when that state changes, so listeners never get the same value twice in a row.
    /// </summary>
    public class HammerSuggestionSignal : Signal<HammerSuggestionSignal, bool> { }
    public class BombComboExecutedSignal : Signal<BombComboExecutedSignal, ExplosiveTile, ExplosiveTile, GridTile> { }
    /// <summary>
    /// Carries a list, so one firing reports every explosive tile it covers at once.
    /// </summary>
    public class InitBoosterSpawnedSignal : Signal<InitBoosterSpawnedSignal, List<ExplosiveTile>> { }
    public class MatchThreeObjectDespawnedSignal : Signal<MatchThreeObjectDespawnedSignal, IGoalObject> { }
    public class BombSpawnedSignal : Signal<BombSpawnedSignal, AnalyticsConst.BombType, AnalyticsConst.BombSource> { }
    public class ExplosiveTileSpawnedSignal : Signal<ExplosiveTileSpawnedSignal, Tile> { }
    public class BombDespawnedSignal : Signal<BombDespawnedSignal, AnalyticsConst.BombType, AnalyticsConst.BombSource> { }
    public class BuyPlayOnSignal : Signal<BuyPlayOnSignal> { }
    public class MatchThreeTutorialSequenceStartSignal : Signal<MatchThreeTutorialSequenceStartSignal, LeveledTutorialSequenceData> { }
    public class MatchThreeTutorialSequenceFinishedSignal : Signal<MatchThreeTutorialSequenceFinishedSignal, LeveledTutorialSequenceData> { }
    public class AdviceBoosterTriggeredSignal : Signal<AdviceBoosterTriggeredSignal> { }
    public class AdviceBoosterResponseSignal : Signal<AdviceBoosterResponseSignal, bool, AdviceType> { }

    /// <summary>
    /// The source enum is nested inside the signal, so both the sender and the listeners write it
    /// as EndPlaySignal.EndPlaySource.
    /// </summary>
    public class EndPlaySignal : Signal<EndPlaySignal, EndPlaySignal.EndPlaySource>
    {
        public enum EndPlaySource
        {
            WIN,
            QUIT_NO_MOVE
        }
    }
}
