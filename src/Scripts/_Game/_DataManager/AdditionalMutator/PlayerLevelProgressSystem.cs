/*
 * Routes level reads and writes to one of two stores by state id. A null or empty id means the
 * main game level in the player state data; any other id means that periodic challenge's level.
 * The parameterless overloads pass string.Empty to reach the main level. Only adding to a
 * challenge level fires the level changed signal, which carries the challenge id.
 */
using UnityEngine;

namespace Fentaza.Dreamscapes {
    using CodeStage.AntiCheat.ObscuredTypes;

    public class PlayerLevelProgressSystem {

        #region Zenject Injection
        [Zenject.Inject]
        private PlayerStateData playerStateData;

        [Zenject.Inject]
        private PlayerStateDataMutator playerStateDataMutator;

        [Zenject.Inject]
        private PlayerPeriodicChallengeDataMutator playerPeriodicChallengeDataMutator;

        [Zenject.Inject]
        private PeriodicChallengeSignal.LevelChangedSignal levelChangedSignal;

        [Zenject.Inject]
        private PeriodicChallengeSystem periodicChallengeSystem;
        #endregion

        #region public void
        public ObscuredIntReactiveProperty GetLevel()
        {
            return GetLevel(string.Empty);
        }

        /// <summary>
        /// Returns the reactive property itself, so callers can subscribe to it or write through
        /// it; a challenge id with no record gets one created at level 1.
        /// </summary>
        public ObscuredIntReactiveProperty GetLevel(string stateId)
        {
            if (string.IsNullOrEmpty(stateId))
                return this.playerStateData.level;
            else
                return this.playerPeriodicChallengeDataMutator.GetPeriodicChallengeData(stateId).level;
        }

        public int GetLevelValue()
        {
            return GetLevelValue(string.Empty);
        }

        public int GetLevelValue(string stateId)
        {
            return (int)GetLevel(stateId).Value;
        }

        public void SetLevel(int level)
        {
            SetLevel(string.Empty, level);
        }

        public void SetLevel(string stateId, int level)
        {
            if (string.IsNullOrEmpty(stateId))
                this.playerStateDataMutator.SetLevel(level);
            else
                this.playerPeriodicChallengeDataMutator.SetLevel(stateId, level);
        }

        public void AddLevel(int level)
        {
            AddLevel(string.Empty, level);
        }

        public void AddLevel(string stateId, int level)
        {
            if (string.IsNullOrEmpty(stateId))
                this.playerStateDataMutator.AddLevel(level);
            else
            {
                this.playerPeriodicChallengeDataMutator.AddLevel(stateId, level);
                // Fired after the level is updated, so listeners that read it see the new value.
                this.levelChangedSignal.Fire(stateId);
            }
        }

        /// <summary>
        /// Always false for the main level. For a challenge it is true only once the level passes
        /// MaxLevel: with MaxLevel 20, level 20 gives false and level 21 gives true.
        /// </summary>
        public bool IsLeveMax(string stateId)
        {
            if (string.IsNullOrEmpty(stateId))
                return false;

            // Indexed directly, so the id must be a key of the challenge data.
            int maxLevel = periodicChallengeSystem.periodicChallengeData[stateId].periodicChallengeData.MaxLevel;
            int currentLevel = GetLevelValue(stateId);

            return currentLevel > maxLevel;
        }
        #endregion
    }
}
