/*
 * Registers with the life system one life model per rewarded-ad entry in the economy config,
 * backed by the player's stored try count and last-changed time. It can later ask the life system
 * to replenish every entry.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UniRx;
using UnityEngine;
using Zenject;

namespace Fentaza.Dreamscapes
{
    public class AdsLifeSystem
    {
        [Inject]
        private GameEconomyConfig gameEconomyConfig = null;
        [Inject]
        private GameConfigGetter gameConfigGetter = null;
        [Inject]
        private LifeSystem lifeSystem = null;
        [Inject]
        private PlayerStateDataMutator playerStateDataMutator = null;

        public void RegisterAdsLifeModel() 
        {
            var constants = gameEconomyConfig.RewardedAdsCurrencyConstant;
            int count = constants.Count;
            for (int i = 0; i < count; i++) 
            {
                string id = constants[i].ID;
                int max = (int) gameConfigGetter.GameConfig_RewardedAds_GetMaxWatch(id).Value;
                // The reactive wrappers start from persisted values. Each save action below writes
                // through the mutator and then rereads the stored value, so these properties keep
                // mirroring what the mutator holds.
                ObscuredIntReactiveProperty tryCountProperty = new ObscuredIntReactiveProperty(playerStateDataMutator.GetWatchRewardAdsTryCount(id));
                ObscuredDoubleReactiveProperty lastChangedProperty = new ObscuredDoubleReactiveProperty(playerStateDataMutator.GetWatchRewardAdsLastChanged(id));

                // The constants passed are the configured maximum, the configured cooldown, 1, max
                // - 1 and 0; a maximum of 5 gives 5, cooldown, 1, 4, 0.
                lifeSystem.RegisterLifeModel(id, new LifeModel(tryCountProperty, lastChangedProperty)
                    .WithConstant(
                        max,
                        (int) gameConfigGetter.GameConfig_RewardedAds_GetCooldown(id).Value,
                        1,
                        max - 1,
                        0
                )
                    .WithSaveAction((string adsId, int val) => {
					    playerStateDataMutator.SetWatchRewardAdsTryCount(adsId, val);
					    tryCountProperty.Value = playerStateDataMutator.GetWatchRewardAdsTryCount(adsId);
				    }, (string adsId, int val) =>
				    {
					    playerStateDataMutator.AddWatchRewardAdsTryCount(adsId, val);
					    tryCountProperty.Value = playerStateDataMutator.GetWatchRewardAdsTryCount(adsId);
				    }, (string adsId, double val) =>
				    {
					    playerStateDataMutator.SetWatchRewardAdsLastChanged(adsId, val);
					    lastChangedProperty.Value = playerStateDataMutator.GetWatchRewardAdsLastChanged(adsId);
				    })
                );
            }
        }

        public void ReplenishAds() 
        {
            var constants = gameEconomyConfig.RewardedAdsCurrencyConstant;
            int count = constants.Count;
            for (int i = 0; i < count; i++) 
            {
                string id = constants[i].ID;
			    // Each ID listed in the config is replenished in turn.
			    lifeSystem.ReplenishLife(id);
            }
        }
    }
}
