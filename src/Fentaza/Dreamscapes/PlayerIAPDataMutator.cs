/*
 * Keeps the player's in-app offer state on the injected PlayerIAPData: when each offer bundle's
 * countdown ends, how often it was bought, claimed rewards, spending totals and offer lists. An
 * offer's end date is fixed the first time the offer is shown or queried, stored as text, and
 * capped on read by the bundle's expiry date. IsIAPScheduleValid combines the purchase limit with
 * that end date, and showing an offer fires the injected encounter signal.
 */
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using Zenject;


namespace Fentaza.Dreamscapes
{
    public class PlayerIAPDataMutator
    {
        [Inject]
        PlayerIAPData playerIAPData;
        [Inject]
        GlobalSignal.EncounterIAPSignal encounterIAPSignal;

        static DateTime defaultEndDate = new DateTime(1990, 1, 1);

        public void SetPlayerBuyIAPLevelMetList(Dictionary<string, int> playerBuyIAPLevelMet)
        {
            playerIAPData.iapLastLevelMet = playerBuyIAPLevelMet;
        }

        public void SetPlayerBuyIAPEndDateList(Dictionary<string, string> playerBuyIAPLevelEndDate)
        {
            playerIAPData.iapScheduleEndDate = playerBuyIAPLevelEndDate;
        }

        /// <summary>
        /// Reading the end date also records one on the first call: now plus the duration in
        /// seconds. Later calls reuse the stored text, so the countdown does not restart. E.g.
        /// duration 3600 first queried at 10:00 UTC ends at 11:00, or at the expiry date if that is
        /// earlier.
        /// </summary>
        public System.DateTime IapOffer_GetEndDate(OfferBundle offerBundle)
        {
            System.DateTime retVal = System.DateTime.UtcNow.AddSeconds(offerBundle.duration);

            if (!IapOfferBundle_EverEncounterIAP(offerBundle))
            {
                IapOfferBundle_SaveShownIapEndDate(offerBundle.ID, retVal);
            }
            // Parses the text written by DateTime.ToString in SaveShownIapEndDate. Both calls use
            // the current culture, and the default format drops fractions of a second.
            retVal = DateTime.Parse(playerIAPData.iapScheduleEndDate[offerBundle.ID]);

            if (offerBundle.expiryDate != null && offerBundle.expiryDate < retVal)
            {
                retVal = (DateTime)offerBundle.expiryDate;
            }
            return retVal;

        }

        public bool IapOfferBundle_CheckIsIapDateStillValid(OfferBundle offerBundle)
        {

            // True only while now is strictly earlier than the end date, so at the exact end time
            // the offer is already invalid.
            if (System.DateTime.UtcNow.CompareTo(IapOffer_GetEndDate(offerBundle)) < 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Goes negative once the end date has passed.
        /// </summary>
        public TimeSpan IapOfferBundle_GetRemainingTimeSpan(OfferBundle offerBundle)
        {
            DateTime temp = IapOffer_GetEndDate(offerBundle);
            
            TimeSpan remainder = temp.Subtract(System.DateTime.UtcNow);
            return remainder;
        }

        /// <summary>
        /// Sets now plus duration only when the bundle has no saved date, unless overrideSave
        /// restarts the countdown. The signal fires on every call.
        /// </summary>
        public void IapOfferBundle_OnIapShownToPlayer(OfferBundle offerBundle, bool overrideSave = false)
        {
            IapOfferBundle_SaveShownIapEndDate(offerBundle.ID, System.DateTime.UtcNow.AddSeconds(offerBundle.duration), overrideSave);
            encounterIAPSignal.Fire();
        }

        public bool IapOfferBundle_EverEncounterIAP(OfferBundle offerBundle)
        {
            return playerIAPData.iapScheduleEndDate.ContainsKey(offerBundle.ID);
        }

        public bool IapOfferBundle_EverEncounterIAP(string OfferBundleId)
        {
            return playerIAPData.iapScheduleEndDate.ContainsKey(OfferBundleId);
        }

        /// <summary>
        /// Writes only for an unseen id or when overrideSave is set; otherwise the existing date is
        /// kept.
        /// </summary>
        public void IapOfferBundle_SaveShownIapEndDate(string offerBundleId, System.DateTime dateTime, bool overrideSave = false)
        {
            if (!IapOfferBundle_EverEncounterIAP(offerBundleId) || overrideSave)
            {
                if (IapOfferBundle_EverEncounterIAP(offerBundleId))
                {
                    playerIAPData.iapScheduleEndDate[offerBundleId] = dateTime.ToString();
                }
                else
                {
                    playerIAPData.iapScheduleEndDate.Add(offerBundleId, dateTime.ToString());
                }
            }
        }

        public void SetPlayerBuyIAPCountList(Dictionary<string, int> playerBuyIAPCount)
        {
            playerIAPData.buyIAPCountList = playerBuyIAPCount;
        }

        /// <summary>
        /// A negative maxTransaction means no limit. Otherwise purchases must stay below it, so max
        /// 1 allows one purchase and max 0 allows none.
        /// </summary>
        public bool IsBuyIAPCountValid(OfferBundle offerBundle)
        {
            if (offerBundle.maxTransaction < 0)//no transact limit
            {
                return true;
            }
            return GetPlayerBuyIAPCount(offerBundle) < offerBundle.maxTransaction;

        }

        /// <summary>
        /// Reading an unknown bundle also stores a count of 0 for it.
        /// </summary>
        public int GetPlayerBuyIAPCount(OfferBundle offerBundle)
        {
            if (!playerIAPData.buyIAPCountList.ContainsKey(offerBundle.ID))
            {
                playerIAPData.buyIAPCountList.Add(offerBundle.ID, 0);
            }
            return playerIAPData.buyIAPCountList[offerBundle.ID];
        }

        public void RecordIapOfferTransaction(OfferBundle offerBundle)
        {
            if (playerIAPData.buyIAPCountList.ContainsKey(offerBundle.ID))
            {
                playerIAPData.buyIAPCountList[offerBundle.ID]++;
            }
            else
            {
                playerIAPData.buyIAPCountList.Add(offerBundle.ID, 1);
            }
        }

        /// <summary>
        /// Converts the localized price to dollars through IAPHelper before adding it to the
        /// running sum.
        /// </summary>
        public void AddPlayerIapTransactionSum(string currencyCode, float latestTransactionLocalizedPrice)
        {
            float latestTransactionDollarPrice = IAPHelper.ConvertLocalizedPriceToDolarPrice(currencyCode, latestTransactionLocalizedPrice);
            playerIAPData.sumIapTransaction += latestTransactionDollarPrice;
        }

        public void AddPlayerTotalIapTransactionCount()
        {
            playerIAPData.totalIapTransactionCount++;
        }

        public bool IsIAPScheduleValid(OfferBundle offerBundle)
        {
            // The && checks the count first, so the date check, which can record a first end date,
            // runs only while purchases remain.
            return IsBuyIAPCountValid(offerBundle) && IapOfferBundle_CheckIsIapDateStillValid(offerBundle);
        }

        public void SetPlayerRewardClaim(List<string> rewardClaim)
        {
            playerIAPData.claimRewardList = new ObscuredStringReactiveCollection(rewardClaim);
        }

        public bool IsRewardClaimed(string rewardID)
        {
            return playerIAPData.claimRewardList.Contains(rewardID);
        }

        /// <summary>
        /// Duplicate claims are ignored.
        /// </summary>
        public void ClaimReward(string rewardID)
        {
            if (!IsRewardClaimed(rewardID))
            {
                playerIAPData.claimRewardList.Add(rewardID);
            }
        }

        public void SetPlayerIAPType(string value)
        {
            playerIAPData.playerIAPType.Value = value;
        }

        /// <summary>
        /// An empty string counts as undefined.
        /// </summary>
        public bool IsPlayerIAPTypeDefined()
        {
            return !playerIAPData.playerIAPType.Value.Equals(string.Empty);
        }

        public void SetShowedOffers(List<string> value)
        {
            playerIAPData.showedOffers = value;
        }
        public void SetRejectedOffers(List<string> value)
        {
            playerIAPData.rejectedOffers = value;
        }
        public void SetBoughtOffers(List<string> value)
        {
            playerIAPData.boughtOffers = value;
        }
        public void SetLastTimeShowOffer(DateTime value)
        {
            playerIAPData.lastTimeShowOffer = value;
        }
        public void SetSumIapTransaction(float value)
        {
            playerIAPData.sumIapTransaction = value;
        }
        public void SetTotalIapTransactionCount(int value)
        {
            playerIAPData.totalIapTransactionCount = value;
        }
        public void SetActiveOfferBundleId(string value)
        {
            playerIAPData.activeOfferBundleId = value;
        }
    }
}
