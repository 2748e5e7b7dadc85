/*
 * Holds the periodic challenges loaded for the session, keyed by challenge id, and tracks which
 * one is current, which was last won and which has expired. Adding a challenge stores it and
 * registers a life model with the life system; the model is built from the player's saved lives
 * and the challenge config, and its save actions write back through the mutator. Reward queries
 * look up the level's entry in the challenge's reward list and check the player's claimed rewards.
 * Claiming pays out through the reward claimer and then records the claim. Initialize has to run
 * before the other members, because it creates the collections and reactive properties they use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Fentaza.Dreamscapes;
using GlobalSignal = Fentaza.Dreamscapes.GlobalSignal;
using UniRx;
using UnityEngine;
using UnityEngine.SceneManagement;
using Zenject;

public class PeriodicChallengeSystem : IInitializable, IDisposable
{
    [Inject]
    private RewardClaimerSystem rewardClaimer;
    [Inject]
    private PlayerPeriodicChallengeDataContainer playerPeriodicChallengeDataContainer;
    [Inject]
    private PlayerPeriodicChallengeDataMutator playerPeriodicChallengeDataMutator;
    [Inject]
    private PlayerLevelProgressSystem playerLevelProgressSystem;
    [Inject]
    private LifeSystem lifeSystem;
    [Inject]
    private GlobalSignal.CoinGetSignal coinGetSignal;
    [Inject]
    BookKeepingLoadData bookKeepingLoadData;
    [Inject]
    private PeriodicChallengeSignal.PeriodicChallengeFinishedSignal periodicChallengeFinishedSignal;
    [Inject]
    BookKeepingAnalyticsData bookKeepingAnalyticsData;

    /// <summary>
    /// Every loaded challenge, keyed by its config's challenge id; Dictionary.Add throws on a
    /// duplicate id.
    /// </summary>
    public Dictionary<string, PeriodicChallengeActionData> periodicChallengeData;
    /// <summary>
    /// Reactive, so observers are notified whenever the current challenge is switched.
    /// </summary>
    public ReactiveProperty<PeriodicChallengeActionData> currentPeriodicChallengeData;
    /// <summary>
    /// Null until a value is set; HasWinPeriodicChallenge only reports whether one is present.
    /// </summary>
    public ReactiveProperty<PeriodicChallengeActionData> lastWinPeriodicChallengeData;
    /// <summary>
    /// store all challenge that already viewed and expried on list to displaying only once while in map.
    /// </summary>
    public List<PeriodicChallengeActionData> viewedExpiryPeriodicChallengeData;
    /// <summary>
    /// Set by CheckPeriodicChallengeWidget to each expired challenge it finds.
    /// </summary>
    public ReactiveProperty<PeriodicChallengeActionData> expiryPeriodicChallengeData;

    public PeriodicChallengeActionData CurrentPeriodicChallengeData { get { return currentPeriodicChallengeData.Value; } set { currentPeriodicChallengeData.Value = value; } }
    /// <summary>
    /// Returns an empty string rather than null when no challenge is current.
    /// </summary>
    public string CurrentChallengeID
    {
        get
        {
            if (CurrentPeriodicChallengeData != null)
            {
                return CurrentPeriodicChallengeData.periodicChallengeData.configData.periodicChallengeId;
            }
            else
            {
                return string.Empty;
            }
        }
    }
    public int CurrentMaxLevel
    {
        get
        {
            if (CurrentPeriodicChallengeData != null)
            {
                return CurrentPeriodicChallengeData.periodicChallengeData.MaxLevel;
            }
            else
            {
                return 0;
            }
        }
    }
    /// <summary>
    /// Counts the distinct checkpoint levels the player has reached, walking the entries in list
    /// order and skipping the last entry. The count starts from level 1, so a checkpoint of 1 never
    /// counts. The walk stops at the first checkpoint above the player's level, so the result is
    /// meaningful when checkpoints ascend. Example: checkpoints 1,1,3,3,5,5 with the player on
    /// level 4 are checked up to index 4. The first 3 adds one, the second 3 is a repeat, and 5
    /// stops the loop, giving 1.
    /// </summary>
    public int CurrentMilestoneIndex
    {
        get
        {
            if (CurrentPeriodicChallengeData != null)
            {
                int maxLevel = CurrentPeriodicChallengeData.periodicChallengeData.levelRewardData.Count - 1;
                int currentLevel = playerLevelProgressSystem.GetLevelValue(CurrentChallengeID);
                int result = 0;
                int tempCurrentLevel = 1;
                for (int i = 0; i < maxLevel; i++)
                {
                    int checkpointLevel = CurrentPeriodicChallengeData.periodicChallengeData.levelRewardData[i].checkpointLevel;
                    if (currentLevel >= checkpointLevel)
                    {
                        if (tempCurrentLevel != checkpointLevel)
                        {
                            result += 1;
                            tempCurrentLevel = checkpointLevel;
                        }
                    }
                    else
                    {
                        break;
                    }
                }

                return result;
            }
            else
            {
                return 0;
            }
        }
    }
    public bool HasWinPeriodicChallenge
    {
        get
        {
            return lastWinPeriodicChallengeData.Value != null;
        }
    }

    /// <summary>
    /// Creates every collection and reactive property, then subscribes to the finished signal and
    /// to scene loads; Dispose removes both subscriptions.
    /// </summary>
    public void Initialize()
    {
        currentPeriodicChallengeData = new ReactiveProperty<PeriodicChallengeActionData>();
        lastWinPeriodicChallengeData = new ReactiveProperty<PeriodicChallengeActionData>();
        viewedExpiryPeriodicChallengeData = new List<PeriodicChallengeActionData>();
        expiryPeriodicChallengeData = new ReactiveProperty<PeriodicChallengeActionData>();
        periodicChallengeData = new Dictionary<string, PeriodicChallengeActionData>();
        periodicChallengeFinishedSignal.Listen(HandlePeriodicChallengeFinished);
        SceneManager.sceneLoaded += OnSceneLoaded;
    }

    public void Dispose()
    {
        periodicChallengeFinishedSignal.Unlisten(HandlePeriodicChallengeFinished);
        SceneManager.sceneLoaded -= OnSceneLoaded;
    }

    /// <summary>
    /// Drops the finished challenge's widget from the bookkeeping data.
    /// </summary>
    private void HandlePeriodicChallengeFinished(string id)
    {
        bookKeepingLoadData.RemovePeriodicChallengeWidget(id);
    }

    private void OnSceneLoaded(Scene scene, LoadSceneMode loadMode)
    {
        if (scene.name.Equals("04-Environment"))
        {
        }
    }

    /// <summary>
    /// Builds a life model from the player's saved life count and last-change time, plus the
    /// config's try-count maximum, regeneration time, amount, threshold and cost. It then registers
    /// the model with the life system under the challenge id. The three save actions route set, add
    /// and last-changed writes to the mutator.
    /// </summary>
    void RegisterLifeModel(PeriodicChallengeActionData pcad)
    {
        string challengeId = pcad.periodicChallengeData.configData.periodicChallengeId;
        var pcData = playerPeriodicChallengeDataMutator.GetPeriodicChallengeData(challengeId);
        var pcConfigData = pcad.periodicChallengeData;

        var lifeModel = new LifeModel(pcData.life, pcData.lifeLastChanged)
            .WithConstant(pcConfigData.configData.maxTryCountAmount, pcConfigData.configData.tryCountRegenTime, pcConfigData.configData.tryCountRegenAmount, pcConfigData.configData.tryCountRegenThreshold, pcConfigData.configData.tryCountCost)
            .WithSaveAction((string id, int val) =>
            {
                playerPeriodicChallengeDataMutator.SetLife(id, val);
            }, (string id, int val) =>
            {
                playerPeriodicChallengeDataMutator.AddLife(challengeId, val);
            }, (string id, double val) =>
            {
                playerPeriodicChallengeDataMutator.SetLifeLastChanged(challengeId, val);
            });

        lifeSystem.RegisterLifeModel(challengeId, lifeModel);
    }

    /// <summary>
    /// Removes the life model of every loaded challenge, not only the current one;
    /// RegisterCurrentLifeModel rebuilds them all from saved data.
    /// </summary>
    public void UnregisterCurrentLifeModel()
    {
        if (periodicChallengeData.Count > 0)
        {
            var iteratorPC = periodicChallengeData.GetEnumerator();
            while (iteratorPC.MoveNext())
            {
                lifeSystem.UnregisterLifeModel(iteratorPC.Current.Value.periodicChallengeData.configData.periodicChallengeId);
            }
        }
    }

    public void RegisterCurrentLifeModel()
    {
        if (periodicChallengeData.Count > 0)
        {
            var iteratorPC = periodicChallengeData.GetEnumerator();
            while (iteratorPC.MoveNext())
            {
                RegisterLifeModel(iteratorPC.Current.Value);
            }
        }
    }

    //directly update widget for que update
    public void CheckPeriodicChallengeWidget()
    {
        // Challenges already reported as expired are skipped. Each expiry therefore removes its
        // widget and updates expiryPeriodicChallengeData only once while this system lives.
        if (periodicChallengeData.Count <= 0)
            return;

        var iteratorPC = periodicChallengeData.GetEnumerator();
        while (iteratorPC.MoveNext())
        {
            if (viewedExpiryPeriodicChallengeData.Contains(iteratorPC.Current.Value))
            {
                continue;
            }

            // When several challenges expire in one pass, the reactive property is set for each in
            // turn and ends on the last one enumerated.
            if (!iteratorPC.Current.Value.IsDateValid())
            {
                bookKeepingLoadData.RemovePeriodicChallengeWidget(iteratorPC.Current.Key);
                viewedExpiryPeriodicChallengeData.Add(iteratorPC.Current.Value);
                expiryPeriodicChallengeData.Value = iteratorPC.Current.Value;
            }
        }
    }

    public void AddPeriodicChallengeData(PeriodicChallengeActionData pcad)
    {
        // Stores the challenge, then registers its life model at once, so a second add with the
        // same id throws before any model is registered.
        periodicChallengeData.Add(pcad.periodicChallengeData.configData.periodicChallengeId, pcad);
        RegisterLifeModel(pcad);
    }

    public void ResetLevelRewardData(string challengeId)
    {
        var pcad = playerPeriodicChallengeDataMutator.GetPeriodicChallengeData(challengeId);
        // Clears the claimed-reward list in the player's saved data for this challenge.
        pcad.claimRewardList.Clear();
    }

    public bool IsRewardLevelAlreadyClaimed(string challengeId, LevelData levelData)
    {
        // A null level counts as not claimed.
        if (levelData == null)
            return false;

        return playerPeriodicChallengeDataMutator.IsRewardClaimed(challengeId, levelData.LevelName);
    }

    public bool IsLevelHasReward(string challengeId, LevelData levelData)
    {
        // The dictionary indexer throws KeyNotFoundException for a challenge id that was never
        // added. The first entry whose level id matches the level name is used.
        var check = periodicChallengeData[challengeId].periodicChallengeData.levelRewardData.Find(x => x.levelID.Equals(levelData.LevelName));
        return check != null && check.HasReward;
    }

    /// <summary>
    /// Returns false with no side effects when the level has no reward or its reward was already
    /// claimed. Otherwise it tags boosters as coming from a periodic milestone and fires the coin
    /// signal for the first coin reward, if there is one. It then hands every reward to the
    /// claimer, records the claim and returns true.
    /// </summary>
    public bool ClaimRewardLevel(string challengeId, LevelData levelData)
    {
        var rewardData = GetRewardDataFromLevel(challengeId, levelData);

        if (rewardData != null && rewardData.Length > 0)
        {
            bookKeepingAnalyticsData.boosterFrom = AnalyticsConst.BoosterFrom.PERIODIC_MILESTONE;
            var convertToList = rewardData.ToList<IRewardData>();
            IRewardData coin = convertToList.Find(x => x.RewardType.Equals(IAPPrizeType.COIN));

            if (coin != null)
            {
                coinGetSignal.Fire(coin.Amount, AnalyticsConst.CoinSource.COMPLETE_MILESTONE);
            }

            rewardClaimer.ClaimRewardList<IRewardData>(convertToList);
            playerPeriodicChallengeDataMutator.ClaimReward(challengeId, levelData.LevelName);
            return true;
        }

        return false;
    }

    public GenericReward[] GetRewardDataFromLevel(string challengeId, LevelData levelData)
    {
        // Returns null for a level with no entry, an entry with no rewards, or a reward already
        // claimed. Otherwise it returns the rewards of the first matching entry.
        if (!IsLevelHasReward(challengeId, levelData))
            return null;

        if (IsRewardLevelAlreadyClaimed(challengeId, levelData))
            return null;

        return periodicChallengeData[challengeId].periodicChallengeData.levelRewardData.Find(x => x.levelID.Equals(levelData.LevelName)).rewards;
    }

    /// <summary>
    /// A null or empty id clears the current challenge; any other id must already be a loaded key,
    /// or the indexer throws.
    /// </summary>
    public void SetCurrentPeriodicChallengeData(string id)
    {
        if (string.IsNullOrEmpty(id))
        {
            CurrentPeriodicChallengeData = null;
        }
        else
        {
            CurrentPeriodicChallengeData = periodicChallengeData[id];
        }
    }
}
