/*
 * Fills a shop entry that grants several rewards. After the base coin-shop setup, it shows a
 * localized title and rebuilds a row of reward elements, one for each prize whose type is not
 * None. Reward visuals come from rewardSpriteData, and the elements are created through the
 * injected container.
 */
using System.Linq;
using Fentaza.Dreamscapes;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class BundleShopViewController : CoinShopViewController {
    [Zenject.Inject]
    protected DiContainer _container;
    [Zenject.Inject]
    protected RewardSpriteData rewardSpriteData;
    [Header ("Bundle Section")]
    public Text textTitle;
    public GameObject rewardLayoutElementPrefab;
    public Transform rewardParent;

    public override void Reset () {

    }

    public override void Setup (IAPShopItemViewModel model) {
        base.Setup (model);
        SetupReward (model);
    }

    private void SetupReward (IAPShopItemViewModel model) {
        if (textTitle != null) {
            textTitle.text = LocalizationWrapper.GetIAPTitleTranslation (model.IapID);
        }

        if ((rewardLayoutElementPrefab == null) || (rewardParent == null)) {
            return;
        }

        // When there are no prizes, the existing children stay in place. Otherwise all children
        // are cleared first, so repeated Setup calls do not stack elements.
        int iapPrizesLength = model.IapPrizes.Length;
        if (iapPrizesLength > 0) {
            rewardParent.DestroyChildren ();
            var rewardViewDatas = rewardSpriteData.ConvertRewardsToRewardViewDatas (model.IapPrizes.ToList<IRewardData> ());
            for (int i = 0; i < iapPrizesLength; i++) {
                if (model.IapPrizes[i].RewardType == EnumIAPPrizeRewardType.None) {
                    continue;
                }

                var dayCompleteRewardViewController = _container.InstantiatePrefab (rewardLayoutElementPrefab, rewardParent).GetComponent<DayCompleteRewardViewController> ();
                // View data is looked up by the same index as IapPrizes, so view data and prizes
                // are paired by position.
                dayCompleteRewardViewController.SetReward (rewardViewDatas[i]);
            }
        }

    }

}
