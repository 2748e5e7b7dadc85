// The game-wide signals that GlobalInitInstaller declares in the ProjectContext.
using System.Collections.Generic;
using Zenject;

namespace Fentaza.Dreamscapes.GlobalSignal
{
    /// <summary>
    /// Each class here is a Zenject signal whose generic arguments after the class itself are the
    /// values passed to Fire and handed to each listener, in that order; changing them changes
    /// every place that fires or listens to the signal.
    /// </summary>
    public class CoinGetSignal : Signal<CoinGetSignal, int, AnalyticsConst.CoinSource> { }
    public class CoinUseSignal : Signal<CoinUseSignal, int, AnalyticsConst.CoinUsageGoal> { }
    /// <summary>
    /// Carries a BoosterType and an int; InGameBoosterBoughtSignal below has the same shape, so a
    /// handler written for one also fits the other's parameter list.
    /// </summary>
    public class BoosterGetSignal : Signal<BoosterGetSignal, BoosterType, int> { }
    /// <summary>
    /// Takes no values: listeners learn only that the event happened and must read any details from
    /// elsewhere.
    /// </summary>
    public class BoosterBoughtSignal : Signal<BoosterBoughtSignal> { }
    public class InGameBoosterBoughtSignal : Signal<InGameBoosterBoughtSignal, BoosterType, int> { }
    public class InGameBoosterUsedSignal : Signal<InGameBoosterUsedSignal, BoosterType> { }
    public class InGameBoosterActivatedSignal : Signal<InGameBoosterActivatedSignal, BoosterType> { }
    public class TutorialStartSignal : Signal<TutorialStartSignal, string> { }
    /// <summary>
    /// Pairs a string with an AnalyticsConst.TutorialResult, while TutorialStartSignal carries the
    /// string alone.
    /// </summary>
    public class TutorialFinishedSignal : Signal<TutorialFinishedSignal, string, AnalyticsConst.TutorialResult> { }
    public class IncentAdsShowSignal : Signal<IncentAdsShowSignal, int> { }
    public class ForceAdsShowSignal : Signal<ForceAdsShowSignal> { }
    public class QuestFinishedSignal : Signal<QuestFinishedSignal> { }
    public class QuestFinishedPendingSignal : Signal<QuestFinishedPendingSignal> { }
    public class IntroCutsceneBeginSignal : Signal<IntroCutsceneBeginSignal> { }
    public class IntroCutsceneFinishedSignal : Signal<IntroCutsceneFinishedSignal, bool> { }
    public class RefillLiveSignal : Signal<RefillLiveSignal> { }
    public class IAPWindowOpenedSignal : Signal<IAPWindowOpenedSignal, AnalyticsConst.IAPSource> { }
    /// <summary>
    /// Carries one IAPOfferData object, which bundles the offer type, bundle id and schedule id
    /// into a single value instead of three separate signal parameters.
    /// </summary>
    public class IAPOfferSignal : Signal<IAPOfferSignal, IAPOfferData> { }
    public class EncounterIAPSignal : Signal<EncounterIAPSignal> { }
    public class ClickLogSignal : Signal<ClickLogSignal, ClickLogData> { }
    /// <summary>
    /// The bool parameter has the same shape as the argument of Unity's OnApplicationFocus and
    /// OnApplicationPause callbacks; the quit signal, like OnApplicationQuit, carries nothing.
    /// </summary>
    public class OnApplicationFocusSignal : Signal<OnApplicationFocusSignal, bool> { }
    public class OnApplicationPauseSignal : Signal<OnApplicationPauseSignal, bool> { }
    public class OnApplicationQuitSignal : Signal<OnApplicationQuitSignal> { }
    public class GetRewardSignal : Signal<GetRewardSignal> { }
    public class ClaimAnnouncementRewardSignal : Signal<ClaimAnnouncementRewardSignal> { }
    public class AnnouncementStartSignal : Signal<AnnouncementStartSignal> { }
    public class AnnouncementClickedSignal : Signal<AnnouncementClickedSignal> { }
    /// <summary>
    /// The only signal here with three values: a LevelContentData, a List&lt;BoosterData&gt; and a
    /// string, in that order.
    /// </summary>
    public class PlayerPlayMatchThreeSignal : Signal<PlayerPlayMatchThreeSignal, LevelContentData, List<BoosterData>, string> { }
    public class InitialLoadingStartSignal : Signal<InitialLoadingStartSignal> { }
    public class InitialLoadingFinishSignal : Signal<InitialLoadingFinishSignal> { }
    public class SplashPlayButtonClickedSignal : Signal<SplashPlayButtonClickedSignal> { }
    public class FirstDialogueStartSignal : Signal<FirstDialogueStartSignal> { }
    public class LevelCheckStartSignal : Signal<LevelCheckStartSignal> { }
    public class LevelCheckResultSignal : Signal<LevelCheckResultSignal> { }
    public class LevelUpdateResultSignal : Signal<LevelUpdateResultSignal> { }
    public class LevelUpdateRetrySignal : Signal<LevelUpdateRetrySignal> { }
    public class LevelUpdateConditionSignal : Signal<LevelUpdateConditionSignal> { }
    public class ConfigCheckResultSignal : Signal<ConfigCheckResultSignal> { }
    public class MaxLevelReachedSignal : Signal<MaxLevelReachedSignal> { }
    public class PlayOnRewardedAdsOfferedSignal : Signal<PlayOnRewardedAdsOfferedSignal> { }
    /// <summary>
    /// The four save/load signals share one shape, a string and an AnalyticsConst.SaveLoadType, so
    /// one handler signature serves all of them.
    /// </summary>
    public class SaveLoadFailSignal : Signal<SaveLoadFailSignal, string, AnalyticsConst.SaveLoadType> { }
    public class SaveLoadProgressSignal : Signal<SaveLoadProgressSignal, string, AnalyticsConst.SaveLoadType> { }
    public class SaveLoadFinishSignal : Signal<SaveLoadFinishSignal, string, AnalyticsConst.SaveLoadType> { }
    public class SaveDataCorruptSignal : Signal<SaveDataCorruptSignal, string, AnalyticsConst.SaveLoadType> { }
    public class LoginFacebookSignal : Signal<LoginFacebookSignal> { }
    public class BoosterRewardedAdsSelectedSignal : Signal<BoosterRewardedAdsSelectedSignal> { }
    public class BoosterRewardedAdsWatchSuccessfulSignal : Signal<BoosterRewardedAdsWatchSuccessfulSignal, AnalyticsConst.BoosterRvRewardType> { }
    public class ClaimDailyRewardSignal : Signal<ClaimDailyRewardSignal> { }
    public class PurchaseDailyDealSignal : Signal<PurchaseDailyDealSignal, DailyDealData> { }
    /// <summary>
    /// Send and receive share the shape AnalyticsConst.SocialEventType plus an int, so their
    /// handlers are interchangeable in signature.
    /// </summary>
    public class SendSocialEventSignal : Signal<SendSocialEventSignal, AnalyticsConst.SocialEventType, int> { }
    public class ReceiveSocialEventSignal : Signal<ReceiveSocialEventSignal, AnalyticsConst.SocialEventType, int> { }
    public class ClaimLifeSignal : Signal<ClaimLifeSignal, int> { }
    /// <summary>
    /// Unlike the signals above that pass an AnalyticsConst enum, this one passes only a plain
    /// string.
    /// </summary>
    public class AnalyticsEventFireSignal : Signal<AnalyticsEventFireSignal, string> { }
}
