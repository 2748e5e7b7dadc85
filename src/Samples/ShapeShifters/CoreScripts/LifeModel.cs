/*
 * Holds one life counter's live state and its settings. The constructor takes the reactive
 * current-life and last-changed values and creates a fresh regen-text property. The With methods
 * then fill in the limits, the full-text key and the save callbacks, each returning the same
 * instance so they can be chained after construction. Nothing in this class reads or updates these
 * values itself.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using Fentaza.Dreamscapes;
using UnityEngine;
using UniRx;

namespace Fentaza.Dreamscapes
{
    public class LifeModel
    {
        /// <summary>
        /// Set to false in the constructor; nothing in this class changes it afterward.
        /// </summary>
        public bool isCountdown;
        public ObscuredIntReactiveProperty currentLife;
        public ObscuredDoubleReactiveProperty lifeLastChanged;
        public ReactiveProperty<string> timeUntilRegenString;

        public int lifeAmountMax;
        public int lifeRefreshSeconds;
        public int lifePerRefresh;
        public int lifeRegenThreshold;
        public int lifeReplenishCost;
        public System.Action<string, int> setLifeAction;
        public System.Action<string, int> addLifeAction;
        public System.Action<string, double> saveLifeLastChangedAction;
        public string lifeFullStringKey = "UI-new/general/full";

        public LifeModel(
            ObscuredIntReactiveProperty currentLife,
            ObscuredDoubleReactiveProperty lifeLastChanged)
        {
            isCountdown = false;
            this.currentLife = currentLife;
            this.lifeLastChanged = lifeLastChanged;
            // The only property created here rather than passed in; it holds null until other code
            // writes to it.
            this.timeUntilRegenString = new ReactiveProperty<string>();
        }

        public LifeModel WithLifeFullString(string value)
        {
            this.lifeFullStringKey = value;
            return this;
        }

        /// <summary>
        /// Until this is called all five limits stay zero. The maxLife parameter is stored as
        /// lifeAmountMax.
        /// </summary>
        public LifeModel WithConstant(
            int maxLife,
            int lifeRefreshSeconds,
            int lifePerRefresh,
            int lifeRegenThreshold,
            int lifeReplenishCost
        )
        {
            this.lifeAmountMax = maxLife;
            this.lifeRefreshSeconds = lifeRefreshSeconds;
            this.lifePerRefresh = lifePerRefresh;
            this.lifeRegenThreshold = lifeRegenThreshold;
            this.lifeReplenishCost = lifeReplenishCost;

            return this;
        }

        /// <summary>
        /// All three callbacks are null before this call, so anything invoking them earlier gets
        /// nothing to call.
        /// </summary>
        public LifeModel WithSaveAction(
            System.Action<string, int> setLifeAction,
            System.Action<string, int> addLifeAction,
            System.Action<string, double> saveLifeLastChangedAction)
        {
            this.setLifeAction = setLifeAction;
            this.addLifeAction = addLifeAction;
            this.saveLifeLastChangedAction = saveLifeLastChangedAction;

            return this;
        }
    }
}
