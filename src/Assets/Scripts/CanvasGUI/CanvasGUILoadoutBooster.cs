/*
 * Runs the pre-level loadout window. When the attached UIWindowBehaviour reports the window
 * active, Open reads the current LoadoutData to set the title, the retry visuals, the goal panels,
 * the rewarded-ad bonus and the play and close callbacks. Booster toggles redraw whenever any of
 * nine booster values on PlayerBoosterData changes. A static hook lets other code switch a toggle
 * on while the window is enabled. Play fires the caller's callback, sends the toggled boosters
 * with the play signal and loads the target scene. Close, reached by button, blocker or back
 * button, runs the close callback and clears the modal state.
 */
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using I2.Loc;
using Fentaza.Dreamscapes;
using Fentaza.Dreamscapes.Audio;
using Fentaza.Dreamscapes.GlobalSignal;
using Fentaza.Dreamscapes.UI;
using UniRx;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Zenject;

public class CanvasGUILoadoutBooster : PrefabBasedMono
{
    [Inject]
    DiContainer _container;
    [Inject]
    ZenjectSceneLoader _sceneLoader;
    [InjectOptional]
    protected GameplayUIStateManager _gameplayUIStateManager;
    [Inject]
    LocalizationSystem localizationSystem;
    [Inject]
    PlayerLevelProgressSystem playerLevelProgressSystem;
    [Inject]
    PlayerBoosterData playerBoosterData;
    [Inject]
    PlayerBoosterDataMutator playerBoosterDataMutator;
    [Inject]
    LifeSystem LifeSystem;
    [Inject]
    BookKeepingMatchThreeLoadData bookkeepingMatchThreeLoadData;
    [Inject]
    BookKeepingPlayerData bookKeepingPlayerData;
    [Inject]
    GameConfigGetter gameConfigGetter;
    [Inject]
    PlayerPlayMatchThreeSignal playerPlayMatchThreeSignal;
    [Inject]
    BoosterRewardedAdsSelectedSignal rvSelectedSignal;
    /// <summary>
    /// _levelGoalModel and targetScene are copied from loadoutData in Open and kept until the next
    /// Open; ClickPlayButton and SetupContent read these copies.
    /// </summary>
    protected LevelGoalModel _levelGoalModel;
    protected CompositeDisposable disposables;

    protected string targetScene;

    private const string HYPE_ANIMATION_NAME = "anim_idle_loop";
    private const string ANNOYED_ANIMATION_NAME = "anim_sad_start";

    public Text textLevelName;

    [Header("Character Image"), Space(10)]
    public Spine.Unity.SkeletonGraphic characterSpine;

    [Header("Hard Level"), Space(10)]
    public GameObject normalPanelSet;
    public GameObject hardPanelSet;

    [Header("Goal Area"), Space(10)]
    public Transform goalPanelListContainer;
    public GameObject goalPanelPrefab;


    [Header("Booster Area"), Space(10)]
    public GUIToggleBooster[] toggleBoosters;

    [Space(10)]
    public Text textPlay;
    public Text textTryAgain;

    public GameObject panelLoseHeart;
    public GameObject panelLoseHeartUnlimited;

    [Header("Buttons"), Space(10)]
    public Button buttonPlay;
    public Button buttonClose;
    public Button buttonBlocker;

    public Button buttonBonus;
    public GUILoadoutRewardedVideo buttonBonusController;
    public Transform activatedBonus;
    public Transform offeredBonus;
    public GameObject boosterRvBonusPrefab;


    [HideInInspector] public UnityEvent eventOnPlayClick;
    [HideInInspector] public UnityEvent eventOnCloseClick;

    /// <summary>
    /// Read on every access, so it returns whatever loadout the bookkeeping holds at that moment
    /// rather than a copy taken at Open.
    /// </summary>
    protected LoadoutData loadoutData
    {
        get { return bookkeepingMatchThreeLoadData.currentLoadoutData; }
    }

    /// <summary>
    /// Empty in this class; it is the key passed to the level value lookup, the unlimited-life
    /// check and the play signal, so a subclass can override it to change all three.
    /// </summary>
    protected virtual string StateId
    {
        get { return string.Empty; }
    }
    UIWindowBehaviour uiWindowBehaviour;

    public override void Reset()
    {
    }
    
    /// <summary>
    /// The UIWindowBehaviour must sit on the same GameObject, and it is fetched here because
    /// OnEnable, which runs before Start, subscribes to it.
    /// </summary>
    void Awake()
    {
        uiWindowBehaviour = GetComponent<UIWindowBehaviour>();
    }

    void OnEnable()
    {
        uiWindowBehaviour.OnWindowActive_Evt += Open;

        // The delegate is static, so every enabled instance receives each call; the matching
        // removal in OnDisable takes disabled windows off it.
        onSetBoosterOn += SetBoosterOn;

        buttonPlay.onClick.AddListener(ClickPlayButton);
        buttonClose.onClick.AddListener(Close);
        buttonBlocker.onClick.AddListener(Close);

        if (buttonBonus != null)
        {
            buttonBonus.onClick.AddListener(OnRvButtonClicked);
        }
    }

    void Start()
    {
        // These subscriptions are made once and disposed only in OnDestroy, so toggles keep
        // refreshing while the window is disabled.
        disposables = new CompositeDisposable();

        playerBoosterData.boosterStripeArea.Subscribe(obj=>Refresh()).AddTo(disposables);
        playerBoosterData.systemBoosterStripeArea.Subscribe(obj=>Refresh()).AddTo(disposables);
        playerBoosterData.boosterStripeAreaUnlocked.Subscribe(obj=>Refresh()).AddTo(disposables);

        playerBoosterData.systemBoosterRainbow.Subscribe(obj=>Refresh()).AddTo(disposables);
        playerBoosterData.boosterRainbow.Subscribe(obj=>Refresh()).AddTo(disposables);
        playerBoosterData.boosterRainbowUnlocked.Subscribe(obj=>Refresh()).AddTo(disposables);

        playerBoosterData.systemBoosterDoubleFlying.Subscribe(obj=>Refresh()).AddTo(disposables);
        playerBoosterData.boosterDoubleFlying.Subscribe(obj=>Refresh()).AddTo(disposables);
        playerBoosterData.boosterDoubleFlyingUnlocked.Subscribe(obj=>Refresh()).AddTo(disposables);
        
        // A CanvasGUILoadoutEvent instance gets no bonus handling; for all other instances the
        // bonus display is rebuilt whenever isUsingLoadoutAdsBonus changes.
        if (this is CanvasGUILoadoutEvent == false)
        {
            bookKeepingPlayerData.isUsingLoadoutAdsBonus.Subscribe(obj => { RefreshBoosterRv(); }).AddTo(disposables);
        }
    }

    void OnDestroy()
    {
        disposables.Dispose();
    }

    void OnDisable()
    {
        uiWindowBehaviour.OnWindowActive_Evt -= Open;

        onSetBoosterOn -= SetBoosterOn;

        buttonPlay.onClick.RemoveListener(ClickPlayButton);
        buttonClose.onClick.RemoveListener(Close);
        buttonBlocker.onClick.RemoveListener(Close);

        if (buttonBonus != null)
        {
            buttonBonus.onClick.RemoveListener(OnRvButtonClicked);
        }
    }

    public static System.Action<LoadoutData> onGUIOpened;

    /// <summary>
    /// Runs each time the window becomes active, so every element is reset from the current
    /// loadout, including retry visuals left over from an earlier open.
    /// </summary>
    public virtual void Open()
    {
        _levelGoalModel = loadoutData.levelGoalModel;
        targetScene = loadoutData.targetScene;

        // With the default title, titleString is formatted together with the level value for
        // StateId, turned into a string.
        if (loadoutData.useDefaultTitle == true)
            textLevelName.text = localizationSystem.ParseFriendLevelCount(loadoutData.titleString, playerLevelProgressSystem.GetLevelValue(StateId).ToString());   // the event's own level in its loadout
        else
            textLevelName.text = loadoutData.titleString;

        textPlay.gameObject.SetActive(loadoutData.retry == false);
        textTryAgain.gameObject.SetActive(loadoutData.retry);

        bool unlimitedLife = LifeSystem.IsPlayerLifeUnlimited(StateId);

        // On retry, exactly one heart panel shows: panelLoseHeart for limited lives,
        // panelLoseHeartUnlimited for unlimited. On a fresh attempt both are hidden.
        if (panelLoseHeart != null)
            panelLoseHeart.SetActive(loadoutData.retry && unlimitedLife == false);

        // The conditional reduces to retry && unlimitedLife.
        if (panelLoseHeartUnlimited != null)
            panelLoseHeartUnlimited.SetActive(loadoutData.retry==false?false:unlimitedLife==true);

        if (characterSpine != null)
        {
            // On retry, the sad start animation plays once on track 0; otherwise the idle
            // animation loops.
            if (loadoutData.retry == true)
            {
                characterSpine.AnimationState.SetAnimation(0, ANNOYED_ANIMATION_NAME, false);
            }
            else
            {
                characterSpine.AnimationState.SetAnimation(0, HYPE_ANIMATION_NAME, true);
            }
        }

        // Only a retry changes the background music; a fresh open leaves the current track
        // playing.
        if (loadoutData.retry == true)
        {
            var mainBGMTrigger = AudioControlManager.Instance.bgmManager;
            mainBGMTrigger.TransitionToLoseRetry();
        }

        if (this is CanvasGUILoadoutEvent == false)
        {
            RefreshBoosterRv();
        }

        // The callbacks come from the loadout, so whoever fills LoadoutData decides what play and
        // close do.
        SetupContent(loadoutData.onPlayClicked, loadoutData.onCloseClicked);
    }

    #region event
    public static System.Action<BoosterType> onSetBoosterOn;

    /// <summary>
    /// Static entry point for callers without a reference to the window; with no enabled instance
    /// subscribed, the call does nothing.
    /// </summary>
    public static void OnSetBoosterOn(BoosterType boosterType)
    {
        onSetBoosterOn?.Invoke(boosterType);
    }

    public void SetBoosterOn(BoosterType boosterType)
    {
        var boosterCount = toggleBoosters.Length;
        for (var i = 0; i < boosterCount; i++)
        {
            // A toggle is switched on only when its type matches and the player owns at least one
            // of that booster, so with zero stock the request is ignored.
            if (toggleBoosters[i].boosterData.boosterType == boosterType
                && playerBoosterDataMutator.GetBoosterAmount(toggleBoosters[i].boosterData.boosterType) > 0)
            {
                toggleBoosters[i].SetActivate(true);
            }
        }
    }
    #endregion

    private void SetupContent(UnityAction onPlayClicked = null, UnityAction onCloseClicked = null)
    {
        LoadGoal();

        // The state manager is optional. Without it, the back button is not wired and no modal is
        // recorded.
        if (_gameplayUIStateManager != null)
        {
            _gameplayUIStateManager.OnBackButtonEvent.AddListener(OnBackButtonPressed);
            _gameplayUIStateManager.currentModal = GameModal.DIALOG_BOOSTER_CHOOSE;
        }

        normalPanelSet.SetActive(!_levelGoalModel.isHardLevel);
        hardPanelSet.SetActive(_levelGoalModel.isHardLevel);

        // Cleared before adding, so reopening the window does not stack callbacks from earlier
        // opens.
        eventOnPlayClick.RemoveAllListeners();
        if (onPlayClicked != null)
            eventOnPlayClick.AddListener(onPlayClicked);

        eventOnCloseClick.RemoveAllListeners();
        if (onCloseClicked != null)
            eventOnCloseClick.AddListener(onCloseClicked);
    }

    void LoadGoal()
    {
        var goals = _levelGoalModel.GetGoals();
        var goalCount = goals.Count;

        // Old panels are destroyed first, so a reopen shows only the current level's goals.
        goalPanelListContainer.DestroyChildren();
        for (var i = 0; i < goalCount; i++)
        {
            var goalPanel = _container.InstantiatePrefab(goalPanelPrefab).GetComponent<GUIPanelGoalIntro>();
            // Attached with worldPositionStays false, so the panel keeps its prefab's local layout
            // inside the list.
            goalPanel.transform.SetParent(goalPanelListContainer, false);
            goalPanel.SetGoal(goals[i]);
        }
    }

    void OnRvButtonClicked()
    {
        rvSelectedSignal.Fire();
    }

    public void ClickPlayButton()
    {
        // Ignored while a scene load is in progress, so repeated taps cannot fire the signal again
        // or start a second load.
        if (SceneLoaderWrapper.isLoading == false)
        {
            if (eventOnPlayClick != null)
            {
                eventOnPlayClick.Invoke();
                // Cleared right after invoking, so the play callback runs at most once per Open.
                eventOnPlayClick.RemoveAllListeners();
            }

            List<BoosterData> playerBoosters = new List<BoosterData>();

            var boosterCount = toggleBoosters.Length;
            for (var i = 0; i < boosterCount; i++)
            {
                // Selection is read from each toggle's Toggle.isOn in array order. For example,
                // three toggles with the first and third on give a two-entry list.
                if (toggleBoosters[i].GetComponent<Toggle>().isOn == true)
                {
                    playerBoosters.Add(toggleBoosters[i].boosterData);
                }
            }

            // The play signal fires before the scene load starts.
            playerPlayMatchThreeSignal.Fire(_levelGoalModel.levelContentData, playerBoosters, StateId);

            if (_levelGoalModel != null)
            {
                SceneLoaderWrapper.LoadLoadingScreenToScene(targetScene, _sceneLoader);
            }
        }
    }

    /// <summary>
    /// Called by every booster subscription; it only asks each toggle to redraw itself.
    /// </summary>
    public void Refresh()
    {
        var boosterCount = toggleBoosters.Length;
        for (var i = 0; i < boosterCount; i++)
        {
            toggleBoosters[i].Refresh();
        }
    }

    /// <summary>
    /// Rebuilds the bonus display on every call. Both holders are emptied, then one new reward view
    /// is placed under activatedBonus when the ad bonus is in use, otherwise under offeredBonus.
    /// The view shows the configured added-move amount cast to int.
    /// </summary>
    public void RefreshBoosterRv()
    {
        // The button's visibility follows the controller's availability, separately from which
        // holder is shown.
        buttonBonus.gameObject.SetActive(buttonBonusController.isAvailable);

        activatedBonus.gameObject.SetActive(bookKeepingPlayerData.isUsingLoadoutAdsBonus.Value);
        offeredBonus.gameObject.SetActive(!bookKeepingPlayerData.isUsingLoadoutAdsBonus.Value);

        activatedBonus.DestroyChildren();
        offeredBonus.DestroyChildren();

        var instanceObj = _container.InstantiatePrefab(boosterRvBonusPrefab);
        var rewardView  = instanceObj.GetComponent<WinStreakBonusLayoutElementViewController>();
        rewardView.overrideSelf = true;

        rewardView.transform.SetParent(
            bookKeepingPlayerData.isUsingLoadoutAdsBonus.Value ? activatedBonus : offeredBonus, false);
        rewardView.SetData(WinStreakRewardType.ADD_MOVE,
                           (int)gameConfigGetter.GameConfig_LoadoutRewardedAds_GetMoveAddedAmount().Value);
    }

    /// <summary>
    /// Undoes the back-button listener and modal set in SetupContent, then runs the caller's close
    /// callback once and clears it.
    /// </summary>
    public void Close()
    {
        if (_gameplayUIStateManager != null)
        {
            _gameplayUIStateManager.OnBackButtonEvent.RemoveListener(OnBackButtonPressed);
            _gameplayUIStateManager.currentModal = GameModal.NONE;
        }

        eventOnCloseClick.Invoke();
        eventOnCloseClick.RemoveAllListeners();
    }
    void OnBackButtonPressed()
    {
        Close();
    }
}
