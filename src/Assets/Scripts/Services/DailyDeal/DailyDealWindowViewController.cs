// The daily deal window (state DailyDeal: queued at home after a level, or opened by the daily-deal widget): one row
// per deal of the day with what it gives, its store price and Buy. Buying goes through the store; paid, the deal's
// rewards are granted and shown in the reward window, else the failed modal.
using System.Collections.Generic;
using System.Linq;
using Fentaza.Dreamscapes;
using Fentaza.Dreamscapes.UI;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class DailyDealWindowViewController : MonoBehaviour
{
    [Inject] private UIEvent uiEvent = null;
    [Inject] private BookKeepingDailyDealData bookKeepingDailyDealData = null;
    [Inject] private BookKeepingRewardData bookKeepingRewardData = null;
    [Inject] private RewardSpriteData rewardSpriteData = null;
    [Inject] private RewardClaimerSystem rewardClaimer = null;
    [Inject] private IAPService iapService = null;
    [Inject] private Fentaza.Dreamscapes.GlobalSignal.PurchaseDailyDealSignal purchaseDailyDealSignal = null;

    public Transform dealContainer;
    public GameObject dealPrefab;
    public Button buttonClose;

    private readonly List<GameObject> rows = new List<GameObject>();
    private readonly List<DailyDealData> shownDeals = new List<DailyDealData>();

    private void OnEnable()
    {
        // Added on enable and removed on disable, so reopening the window never adds Close twice.
        buttonClose.onClick.AddListener(Close);
    }

    private void OnDisable()
    {
        buttonClose.onClick.RemoveListener(Close);
    }

    private void Update()
    {
        // Rows are rebuilt whenever the shown snapshot differs from the booked deals, and
        // SequenceEqual compares the deals by reference here, so a refetch rebuilds them. After a
        // purchase Buy empties rows but keeps shownDeals, so the count check fails on the next
        // frame and the list is rebuilt with that deal's Buy disabled.
        if (rows.Count == bookKeepingDailyDealData.dailyDeals.Count && shownDeals.SequenceEqual(bookKeepingDailyDealData.dailyDeals)) return;
        rows.ForEach(Destroy);
        rows.Clear();
        shownDeals.Clear();
        shownDeals.AddRange(bookKeepingDailyDealData.dailyDeals);
        foreach (var deal in bookKeepingDailyDealData.dailyDeals)
        {
            var row = Instantiate(dealPrefab, dealContainer);
            row.name = deal.id;
            // The prefab needs children named Rewards, Price and Buy; the rewards are listed as
            // type, then x and amount, joined by commas.
            row.transform.Find("Rewards").GetComponent<Text>().text = string.Join(", ", deal.dealData.dailyDealRewardList.Select(r => r.RewardType + " x" + r.Amount));
            row.transform.Find("Price").GetComponent<Text>().text = iapService.GetLocalizedPriceFromIAPCatalog(deal.id);
            var buy = row.transform.Find("Buy").GetComponent<Button>();
            buy.interactable = !deal.isPurchased;
            // The foreach variable is fresh on each iteration, so each button buys the deal of its
            // own row.
            buy.onClick.AddListener(() => Buy(deal));
            rows.Add(row);
        }
    }

    private void Buy(DailyDealData deal)
    {
        iapService.Purchase(deal.id).Subscribe(result =>
        {
            // A declined purchase and a stream error both end in the same failed modal.
            if (!result.IsSuccess)
            {
                uiEvent.TriggerChangeActiveState(EnumButtonBehavior.GoToState, EnumState.Modal, new ModalStruct("notif-IAP-failed"));
                return;
            }
            // The flag is set on the object held in BookKeepingDailyDealData, so the rebuilt row
            // shows it bought; the rewards are granted before the reward window reads the same
            // list.
            deal.isPurchased = true;
            rewardClaimer.ClaimRewardList(deal.dealData.dailyDealRewardList.ToList());
            purchaseDailyDealSignal.Fire(deal);
            rows.ForEach(Destroy);
            rows.Clear();
            bookKeepingRewardData.SetRewardTitle("Daily deal");
            bookKeepingRewardData.SetRewardViewData(rewardSpriteData.ConvertRewardsToRewardViewDatas(deal.dealData.dailyDealRewardList.Cast<IRewardData>().ToList()));
            uiEvent.TriggerChangeActiveState(EnumButtonBehavior.GoToState, EnumState.MainMenu_Reward);
        }, error => uiEvent.TriggerChangeActiveState(EnumButtonBehavior.GoToState, EnumState.Modal, new ModalStruct("notif-IAP-failed")));
    }

    private void Close()
    {
        // Closing pops the current state instead of going to a fixed one.
        uiEvent.TriggerChangeActiveState(EnumButtonBehavior.PopState, EnumState.None);
    }
}
