/*
 * Offers a booster advice window after repeated losses. A static lose counter is compared with
 * loseNumberToShowAdvice. It is cleared when the window is shown, or when play leaves a
 * match-three scene, which scene hooks registered once detect. The offered booster is drawn from
 * unlocked boosters that are not in-game ones.
 */
using System.Collections.Generic;
using Fentaza.Dreamscapes;
using MatchThreeSignal = Fentaza.Dreamscapes.MatchThreeSignal;
using UnityEngine;
using UnityEngine.SceneManagement;
using Zenject;

public class AdviceSystem : BaseSystem, IInitializable
{
    [Inject] private DiContainer _container;
    [Inject] private PlayerBoosterDataMutator playerBoosterDataMutator;
    [Inject] private BookKeepingMatchThreeData bookKeepingMatchThreeData;
    [Inject] private BookKeepingMatchThreeAnalyticsData bookKeepingMatchThreeAnalyticsData;
    [Inject] private MatchThreeSignal.AdviceBoosterTriggeredSignal adviceTriggeredSignal;

    /// <summary>
    /// Resolved from the container on every read; the setter discards its value.
    /// </summary>
    private CanvasGUIAdviceWindow _canvasAdviceWindow
    {
        get { return _container.Resolve<CanvasGUIAdviceWindow>(); }
        set { }
    }

    public int loseNumberToShowAdvice = 3;
    public static int loseTimes = 0;
    /// <summary>
    /// Static, so the scene handlers are added once however many instances call Initialize.
    /// </summary>
    public static bool eventLoseResetInit = false;

    public static string lastUnloadedSceneName;

    public void Initialize()
    {
        if (!eventLoseResetInit)
        {
            eventLoseResetInit = true;
            SceneManager.sceneLoaded += OnSceneLoaded;
            SceneManager.sceneUnloaded += OnSceneUnloaded;
        }
    }

    /// <summary>
    /// "03-Loading" is ignored in both handlers, so the last unloaded name still refers to the
    /// scene before it. Example: a match-three scene unloads, "03-Loading" loads and unloads, then
    /// a non-match-three scene loads and the count resets.
    /// </summary>
    private void OnSceneLoaded(Scene scene, LoadSceneMode loadSceneMode)
    {
        if (scene.name.Equals("03-Loading")) { return; }

        if (!SceneLoaderWrapper.IsMatchThreeScene(scene.name) &&
            SceneLoaderWrapper.IsMatchThreeScene(lastUnloadedSceneName))
        {
            ResetLoseTimes();
        }
    }

    private void OnSceneUnloaded(Scene scene)
    {
        if (scene.name.Equals("03-Loading")) { return; }
        lastUnloadedSceneName = scene.name;
    }

    protected override void ExecuteSystem()
    {
    }

    public bool IsEligibleForAdvice
    {
        get
        {
            return GetRandomBooster() != null;
        }
    }

    /// <summary>
    /// True once loseTimes reaches the threshold, 3 by default, and some booster qualifies.
    /// </summary>
    public bool CheckShowAdvice
    {
        get
        {
            return loseTimes >= loseNumberToShowAdvice && IsEligibleForAdvice;
        }
    }

    public static void ResetLoseTimes()
    {
        if (Debug.isDebugBuild) { Debug.Log("Advice System : Resetting Lose Times"); }
        loseTimes = 0;
    }

    /// <summary>
    /// The counter is cleared and the canvas opened even when no booster qualifies; then no
    /// analytics id, signal or booster is set.
    /// </summary>
    public void ShowAdviceWindow()
    {
        ResetLoseTimes();
        _canvasAdviceWindow.SetCanvasActive(true);
        BoosterData randomBooster = GetRandomBooster();

        if (randomBooster != null)
        {
            bookKeepingMatchThreeAnalyticsData.Advice_SetAdviceBoosterId(randomBooster.boosterType);
            adviceTriggeredSignal.Fire();
            _canvasAdviceWindow.SetBooster(randomBooster, null);
        }
    }

    /// <summary>
    /// Random.Range with ints excludes its upper bound, so each collected booster is equally
    /// likely. Each call draws again, so IsEligibleForAdvice and ShowAdviceWindow may pick
    /// different boosters.
    /// </summary>
    private BoosterData GetRandomBooster()
    {
        List<BoosterData> booster = new List<BoosterData>();
        BoosterData[] boosterData = bookKeepingMatchThreeData.boosterData;
        for (int i = 0, bLen = boosterData.Length; i < bLen; i++)
        {
                if (!boosterData[i].inGameBooster)
                {
                    bool unlock = playerBoosterDataMutator.IsBoosterUnlock(boosterData[i].boosterType);
                    if (unlock)
                    {
                        booster.Add(boosterData[i]);
                    }
                }
        }

        if (booster.Count > 0)
        {
            return booster[Random.Range(0, booster.Count)];
        }

        return null;
    }
}
