/*
 * Supplies the offer system and the condition checks with player and offer state. Player stats,
 * IAP totals and booster data come from injected player services, and offer lists come from the
 * shared SegmentedOfferStore. An offer is valid when its purchase count is below maxTransaction
 * and the current UTC time is before the end date reported by the IAP mutator. HasActiveOffer is
 * not a plain read: when the stored active offer has passed its end date, it fires an
 * OFFER_REJECTED signal and clears the active offer.
 */
using System.Collections.Generic;
using System.Linq;
using Fentaza.Dreamscapes;
using Zenject;
using Fentaza.Dreamscapes.GlobalSignal;
using UnityEngine;

public class SOLLERIOSegmentedOfferDataAdapter : ISegmentedOfferDataAdapter
{
    [Inject] private SegmentedOfferStore segmentedOfferStore;
    [Inject] private BookKeepingPlayerData bookKeepingPlayerData;
    [Inject] private PlayerStateData playerStateData;
    [Inject] private PlayerIAPData playerIapData;
    [Inject] private PlayerIAPDataMutator playerIapDataMutator;
    [Inject] private PlayerBoosterDataMutator playerBoosterDataMutator;
    [Inject] private IAPOfferSignal iapOfferSignal;

    //OFFER
    public bool HasActiveOffer
    {
        // A capped active offer returns false but stays stored; only an expired one is rejected
        // and cleared.
        get
        {
            
            if (segmentedOfferStore.activeOfferBundle == null)
            {
                return false;
            }

            if (IsOfferReachMaxTransactionCap(segmentedOfferStore.activeOfferBundle))
            {
                return false;
            }

            if (IsOfferDateValid(segmentedOfferStore.activeOfferBundle))
            {
                return true;
            }

            // Fired while the active offer is still set, because SegmentedOfferSystem's handler
            // reads store.activeOfferBundle.ID, which is null after ResetActiveOffer.
            iapOfferSignal.Fire(new IAPOfferData(AnalyticsConst.IAPOfferType.OFFER_REJECTED, segmentedOfferStore.activeOfferBundle.ID, string.Empty));
            segmentedOfferStore.ResetActiveOffer();
            return false;
        }
    }

    /// <summary>
    /// Runs the same tests as HasActiveOffer, without the signal or the reset.
    /// </summary>
    private bool IsOfferValid(OfferBundle offerBundle)
    {
        if (IsOfferReachMaxTransactionCap(offerBundle))
        {
            return false;
        }

        if (IsOfferDateValid(offerBundle))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// An offer is valid strictly before its end date; at or after that date it counts as expired.
    /// </summary>
    private bool IsOfferDateValid(OfferBundle offerBundle)
    {
        var offerEndDate = playerIapDataMutator.IapOffer_GetEndDate(offerBundle);

        var result = System.DateTime.Compare(System.DateTime.UtcNow, offerEndDate);
        return (result < 0);
    }

    /// <summary>
    /// Example: maxTransaction 2 and boughtOffers [A, A, B] give a count of 2 for offer A, so A is
    /// capped. With maxTransaction 0, the offer is not capped until it appears in boughtOffers
    /// once.
    /// </summary>
    private bool IsOfferReachMaxTransactionCap(OfferBundle offerBundle)
    {
        //NOTE: maxTransaction == -1 means unlimited transaction
        if (offerBundle.maxTransaction < 0)
            return false;

        if (!segmentedOfferStore.boughtOffers.Contains(offerBundle.ID))
            return false;

        var currentTransactionCount = segmentedOfferStore.boughtOffers
            .FindAll(item => item == offerBundle.ID).Count;
        return currentTransactionCount >= offerBundle.maxTransaction;
    }

    //ONLINE OFFER
    public bool HasOnlineOffer
    {
        get
        {
            //ONLINE OFFER must only be showed once
            if (!bookKeepingPlayerData.ShouldShowRemoteIAP)
                return false;

            // Stays null until SegmentedOfferSystem.AddOnlineOffers runs.
            if (segmentedOfferStore.onlineOfferBundle == null)
                return false;

            if (!IsOfferValid(segmentedOfferStore.onlineOfferBundle))
                return false;

            return true;
        }
    }



    //PROPERTIES
    public IEnumerable<string> RejectedOffers => segmentedOfferStore.rejectedOffers;
    public IEnumerable<string> ShowedOffers => segmentedOfferStore.showedOffers;

    public bool CanShowLocalOffer
    {
        get
        {
            // The cooldown is 1380 minutes. Example: an offer last shown 22 hours ago gives 1320
            // minutes, so this is false; exactly 1380 also fails, because the test is strict.
            var timeSpanSinceLastTimeShownOffer = System.DateTime.UtcNow - segmentedOfferStore.lastTimeShowOffer;
            return timeSpanSinceLastTimeShownOffer.TotalMinutes > SegmentedOfferStore.cooldownShowOtherLocalOfferInMinute;
        }
    }

    public int PlayerLives => (int) playerStateData.life.Value;
    public int PlayerCoins => (int) playerStateData.coin.Value;
    public int PlayerLevel => (int) playerStateData.level.Value;
    public int PlayerArea => (int) playerStateData.currentAreaProgress.Value;
    
    public bool HasInfiniteLives
    {
        get
        {
            var infiniteLiveRemainingTime = playerStateData.unlimitedLifeRemainingTime.Value;
            // Any positive remaining time counts as infinite lives.
            return infiniteLiveRemainingTime > 0;
        }
    }

    public int TotalIapCount => playerIapData.totalIapTransactionCount;
    public float TotalIapTransaction => playerIapData.sumIapTransaction;

    /// <summary>
    /// Condition names and BoosterType members differ, so each unlocked and amount pair must read
    /// the same member.
    /// </summary>
    public bool IsMagicWandBoosterUnlocked => playerBoosterDataMutator.IsBoosterUnlock(BoosterType.SHOVEL);
    public int MagicWandBoosterAmount => playerBoosterDataMutator.GetBoosterAmount(BoosterType.SHOVEL);
    public bool IsRainbowBoosterUnlocked => playerBoosterDataMutator.IsBoosterUnlock(BoosterType.RAINBOW);
    public int RainbowBoosterAmount => playerBoosterDataMutator.GetBoosterAmount(BoosterType.RAINBOW);
    public bool IsUrnScepterBoosterUnlocked => playerBoosterDataMutator.IsBoosterUnlock(BoosterType.STRIPE_AREA);
    public int UrnScepterBoosterAmount => playerBoosterDataMutator.GetBoosterAmount(BoosterType.STRIPE_AREA);
    public bool IsDoubleArcherBoosterUnlocked => playerBoosterDataMutator.IsBoosterUnlock(BoosterType.DOUBLE_FLYING);
    public int DoubleArcherBoosterAmount => playerBoosterDataMutator.GetBoosterAmount(BoosterType.DOUBLE_FLYING);
}
