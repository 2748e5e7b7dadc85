/*
 * Drives the in-game HUD of a match-three level: the level label, the rule limit counter and its
 * warning animation, one goal panel per goal, three hammer booster toggles, the collected coin
 * panel, the sugar rush skip button and the settings menu. Start reads the first values from the
 * injected bookkeeping and booster data. It then subscribes to reactive properties and signals so
 * that later changes refresh the same views, and OnDestroy disposes and unlistens them. Each
 * hammer toggle has three handlers: one for the glow, DoToggleHammer to arm the booster in the
 * input and booster controllers, and OnToggleHammer to send the player to a purchase panel when
 * the count is zero. The rule limit text is animated by a coroutine that each refresh restarts,
 * and panelGoals is filled in Start and searched by GetPanelGoal.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using Fentaza.Dreamscapes;
using Fentaza.Dreamscapes.MatchThreeSignal;
using Fentaza.Dreamscapes.UI;
using UniRx;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Zenject;
using Object = UnityEngine.Object;
using Image = UnityEngine.UI.Image;
using Toggle = UnityEngine.UI.Toggle;
using Text = UnityEngine.UI.Text;

/// <summary>
/// Fields marked Inject are supplied by the Zenject container; the public fields are scene
/// references set on the component.
/// </summary>
public class CanvasGUIGame : PrefabBasedMono
{
    [Inject] private DiContainer _container;
    [Inject] private Fentaza.Dreamscapes.UI.UIEvent _uiEvent;
    [Inject] private GameController                 _gameController;
    [Inject] private PlayerInputController _playerInputController;
    [Inject] private GameplayTutorialManager _gameplayTutorialManager;
    [Inject] private GameRule                                                 _gameRule;
    [Inject] private Fentaza.Dreamscapes.GameplayUIStateManager _gameplayUIStateManager;
    [Inject] private MatchThreeSetting                                        _matchThreeSetting;
    [Inject] private InGameBoosterController                                  _inGameBoosterController;
    [Inject] private PlayerMoveSignal                                         _playerMoveSignal;
    [Inject] private HammerSuggestionSignal              _hammerSuggestionSignal;
    [Inject] private RuleLimitChanged                    _ruleLimitChangedSignal;
    [Inject] private GameStateBeforeSignal               _gameStateBeforeSignal;
    [Inject] private GameStateSignal                     _gameStateSignal;
    [Inject] private QuitSystem _quitSystem;
    [Inject] private SkipSugarRushSystem _skipSugarRushSystem;
    [Inject] private Fentaza.Dreamscapes.PlayerLevelProgressSystem    playerLevelProgressSystem;
    [Inject] private Fentaza.Dreamscapes.PlayerBoosterData                            playerBoosterData;
    [Inject] private Fentaza.Dreamscapes.PlayerBoosterDataMutator     playerBoosterDataMutator;
    [Inject] private Fentaza.Dreamscapes.BookKeepingMatchThreeData    bookKeepingMatchThreeData;
    [Inject] private Fentaza.Dreamscapes.BookKeepingMatchThreeLoadData bookKeepingMatchThreeLoadData;
    [Inject]
    private SugarRushBeginSignal sugarRushBeginSignal;
    /// <summary>
    /// Same signal type as _ruleLimitChangedSignal, injected a second time; this field carries the
    /// OnRuleLimitChanged handler that gates the hammer toggles by the remaining limit.
    /// </summary>
    [Inject]
    private RuleLimitChanged ruleLimitChanged;

    /// <summary>
    /// Both panels are resolved from the container on every access, not cached.
    /// </summary>
    private CanvasGUITutorial _canvasTutorial               => _container.Resolve<CanvasGUITutorial>();
    private GUIPanelNotEnoughBooster _panelNotEnoughBooster => _container.Resolve<GUIPanelNotEnoughBooster>();

    /// <summary>
    /// Holds every reactive subscription made in Start, so one Dispose in OnDestroy releases them
    /// together.
    /// </summary>
    private CompositeDisposable disposables;

    /// <summary>
    /// One panel per entry of bookKeepingMatchThreeData.goalProgresses, kept in the same order.
    /// </summary>
    [Header("Left Game Panel")]
    private List<GUIPanelGoal> panelGoals;

    public Text textLevel;

    public Image imageRuleType;

    public Text textRuleLimit;

    public Transform goalListParent;

    public AnimatorOnOff ruleEffectAnimator;

    public GameObject goalPanelPrefab;

    [Header("Hammer")]
    public HammerGUIGame hammerGUI;

    public HammerGUIGame hammerStripeGUI;

    public HammerGUIGame hammerAreaGUI;

    public Animator hammerSuggestion;

    /// <summary>
    /// Groups the views of one hammer variant; shovelBoosterData.boosterType decides which booster
    /// amount is read for it.
    /// </summary>
    [Serializable]
    public class HammerGUIGame
    {
        public BoosterData shovelBoosterData;

        public Toggle toggleHammer;

        public GameObject toggleHammerObjectUnlocked;

        public GameObject toggleHammerObjectLocked;

        public Text textHammerAmount;

        public Image plusHammerIcon;

        public GameObject toggleHammerGlow;

        /// <summary>
        /// The toggle and the unlocked art are shown together, and the locked art is shown exactly
        /// when they are hidden.
        /// </summary>
        public void SetUnlocked(bool isUnlocked)
        {
            toggleHammer.gameObject.SetActive(isUnlocked);
            toggleHammerObjectUnlocked.SetActive(isUnlocked);
            toggleHammerObjectLocked.SetActive(!isUnlocked);
        }

    }

    [Header("After Game")]
    public GameObject panelCollectedCoin;

    public Text textCollectedCoin;

    public Animator collectedCoinAnimator;
    
    public GameObject tapToSkipPanelObject;

    public Button buttonTapToSkip;


    [Header("Settings")]
    public Toggle toggleSettings;

    public Button tutorialButton;

    public Button quitButton;

    public Animator settingAnimator;

    public override void Reset()
    {
    }

    /// <summary>
    /// Builds each lookup path from hammerTypeStr, so for a value "X" the amount text is found at
    /// "IngameUI/Text/XAmount" and the glow at "IngameUI/Misc/XGlow".
    /// </summary>
    private void ResetHammer(HammerGUIGame hammerGUI, string hammerTypeStr)
    {
        hammerGUI.toggleHammer                     = transform.GetComponentByObjectID<Toggle>($"IngameUI/ToggleButton/{hammerTypeStr}", true);
        hammerGUI.toggleHammerObjectUnlocked       = transform.GetGameObjectByID($"IngameUI/ToggleButton/{hammerTypeStr}/Unlocked", true);
        hammerGUI.toggleHammerObjectLocked         = transform.GetGameObjectByID($"IngameUI/ToggleButton/{hammerTypeStr}/Locked", true);
        hammerGUI.textHammerAmount                 = transform.GetComponentByObjectID<Text>($"IngameUI/Text/{hammerTypeStr}Amount", true);
        hammerGUI.plusHammerIcon                   = transform.GetComponentByObjectID<Image>($"IngameUI/Image/Plus{hammerTypeStr}Icon", true);
        hammerGUI.toggleHammerGlow                 = transform.GetGameObjectByID($"IngameUI/Misc/{hammerTypeStr}Glow", true);

    }

    private void Awake()
    {
        // Created in Awake so the list exists before Start fills it.
        panelGoals = new List<GUIPanelGoal>();
    }

    void Start()
    {


        // The level number comes from the current state id of the load data, not from the game
        // rule.
        textLevel.text = playerLevelProgressSystem.GetLevelValue(bookKeepingMatchThreeLoadData.currentStateId).ToString();

        // Rule limit, goals and hammer views are drawn once here; the subscriptions below only
        // handle later changes.
        RefreshRuleLimit();
        InitGoalProgress();
        RefreshToggleHammer();
        RefreshHammerCount(hammerGUI);
        RefreshHammerCount(hammerStripeGUI);
        RefreshHammerCount(hammerAreaGUI);

        // The tutorial button appears only if there is at least one entity-specific tutorial
        // entry.
        if (_gameplayTutorialManager.entitySpecficTutorialDataList.Count > 0)
        {
            tutorialButton.gameObject.SetActive(true);
        }
        else
        {
            tutorialButton.gameObject.SetActive(false);
        }

        disposables = new CompositeDisposable();
        bookKeepingMatchThreeData.collectedCoinText.Subscribe(value =>
        {
            textCollectedCoin.text = value.ToString();
            // The Nudge trigger is only set when the animator exists and is active in the
            // hierarchy; the text is updated either way.
            if (collectedCoinAnimator != null && collectedCoinAnimator.gameObject.activeInHierarchy)
            {
                collectedCoinAnimator.SetTrigger("Nudge");
            }
        }).AddTo(disposables);

        // Both the player and the system property of each hammer kind refresh the same view, since
        // RefreshHammerCount reads the amount from playerBoosterDataMutator instead of using the
        // emitted value.
        playerBoosterData.shovel.Subscribe(obj =>
        {
            RefreshHammerCount(hammerGUI);
        }).AddTo(disposables);

        playerBoosterData.systemShovel.Subscribe(obj =>
        {
            RefreshHammerCount(hammerGUI);
        }).AddTo(disposables);
        
        playerBoosterData.shovelStripe.Subscribe(obj =>
        {
            RefreshHammerCount(hammerStripeGUI);
        }).AddTo(disposables);

        playerBoosterData.systemShovelStripe.Subscribe(obj =>
        {
            RefreshHammerCount(hammerStripeGUI);
        }).AddTo(disposables);
        
        playerBoosterData.shovelArea.Subscribe(obj =>
        {
            RefreshHammerCount(hammerAreaGUI);
        }).AddTo(disposables);

        playerBoosterData.systemShovelArea.Subscribe(obj =>
        {
            RefreshHammerCount(hammerAreaGUI);
        }).AddTo(disposables);

        quitButton.onClick.AddListener(QuitGame);
        tutorialButton.onClick.AddListener(ShowTutorial);
        buttonTapToSkip.onClick.AddListener(OnTapToSkipButtonClicked);

        toggleSettings.onValueChanged.AddListener(OnToggleSetting);

        _playerMoveSignal.Listen(OnPlayerMove);    
        _ruleLimitChangedSignal.Listen(RefreshRuleLimit);
        _gameStateBeforeSignal.Listen(OnGameStateBeforeChanged);
        _gameStateSignal.Listen(OnGameStateChanged);
        _gameplayUIStateManager.OnBackButtonEvent.AddListener(OnBackButtonPressed);

        // The three handlers run in the order added. With a count of zero, turning a toggle on
        // lights the glow and arms the booster, then OnToggleHammer sets isOn back to false, which
        // reruns the handlers with false: the glow goes off and the booster is set to NONE before
        // the purchase panel opens.
        hammerGUI.toggleHammer.onValueChanged.AddListener(isOn => hammerGUI.toggleHammerGlow.SetActive(isOn));
        hammerGUI.toggleHammer.onValueChanged.AddListener(isOn => DoToggleHammer(isOn, BoosterType.SHOVEL, GameModal.DIALOG_HAMMER));
        hammerGUI.toggleHammer.onValueChanged.AddListener(isOn => OnToggleHammer(isOn, hammerGUI));

        hammerStripeGUI.toggleHammer.onValueChanged.AddListener(isOn => hammerStripeGUI.toggleHammerGlow.SetActive(isOn));
        hammerStripeGUI.toggleHammer.onValueChanged.AddListener(isOn => DoToggleHammer(isOn, BoosterType.SHOVEL_STRIPE, GameModal.DIALOG_HAMMER));
        hammerStripeGUI.toggleHammer.onValueChanged.AddListener(isOn => OnToggleHammer(isOn, hammerStripeGUI));

        hammerAreaGUI.toggleHammer.onValueChanged.AddListener(isOn => hammerAreaGUI.toggleHammerGlow.SetActive(isOn));
        hammerAreaGUI.toggleHammer.onValueChanged.AddListener(isOn => DoToggleHammer(isOn, BoosterType.SHOVEL_AREA, GameModal.DIALOG_HAMMER));
        hammerAreaGUI.toggleHammer.onValueChanged.AddListener(isOn => OnToggleHammer(isOn, hammerAreaGUI));

        // Binds each toggle's interactable state to the booster controller's readiness.
        _inGameBoosterController.boosterReady.SubscribeToInteractable(hammerGUI.toggleHammer);
        _inGameBoosterController.boosterReady.SubscribeToInteractable(hammerStripeGUI.toggleHammer);
        _inGameBoosterController.boosterReady.SubscribeToInteractable(hammerAreaGUI.toggleHammer);

        _hammerSuggestionSignal.Listen(OnHammerSuggested);
        sugarRushBeginSignal.Listen(OnSugarRushBegin);
        ruleLimitChanged.Listen(OnRuleLimitChanged);
    }

    private void OnDestroy()
    {
        // Releases the reactive subscriptions made in Start.
        disposables.Dispose();

        quitButton.onClick.RemoveListener(QuitGame);
        tutorialButton.onClick.RemoveListener(ShowTutorial);
        buttonTapToSkip.onClick.RemoveListener(OnTapToSkipButtonClicked);

        toggleSettings.onValueChanged.RemoveListener(OnToggleSetting);

        hammerGUI.toggleHammer.onValueChanged.RemoveListener(check => DoToggleHammer(check, BoosterType.SHOVEL, GameModal.DIALOG_HAMMER));
        hammerGUI.toggleHammer.onValueChanged.RemoveListener(isOn => OnToggleHammer(isOn, hammerGUI));
        hammerGUI.toggleHammer.onValueChanged.RemoveListener(isOn => hammerGUI.toggleHammerGlow.SetActive(isOn));

        hammerStripeGUI.toggleHammer.onValueChanged.RemoveListener(check => DoToggleHammer(check, BoosterType.SHOVEL_STRIPE, GameModal.DIALOG_HAMMER));
        hammerStripeGUI.toggleHammer.onValueChanged.RemoveListener(isOn => OnToggleHammer(isOn, hammerStripeGUI));
        hammerStripeGUI.toggleHammer.onValueChanged.RemoveListener(isOn => hammerStripeGUI.toggleHammerGlow.SetActive(isOn));

        hammerAreaGUI.toggleHammer.onValueChanged.RemoveListener(check => DoToggleHammer(check, BoosterType.SHOVEL_AREA, GameModal.DIALOG_HAMMER));
        hammerAreaGUI.toggleHammer.onValueChanged.RemoveListener(isOn => OnToggleHammer(isOn, hammerAreaGUI));
        hammerAreaGUI.toggleHammer.onValueChanged.RemoveListener(isOn => hammerAreaGUI.toggleHammerGlow.SetActive(isOn));

        // Each signal is unlistened with the same method group it was listened with.
        _playerMoveSignal.Unlisten(OnPlayerMove);
        _ruleLimitChangedSignal.Unlisten(RefreshRuleLimit);
        _gameStateBeforeSignal.Unlisten(OnGameStateBeforeChanged);
        _gameStateSignal.Unlisten(OnGameStateChanged);
        _gameplayUIStateManager.OnBackButtonEvent.RemoveListener(OnBackButtonPressed);
        _hammerSuggestionSignal.Unlisten(OnHammerSuggested);
        sugarRushBeginSignal.Unlisten(OnSugarRushBegin);
        ruleLimitChanged.Unlisten(OnRuleLimitChanged);
    }

    private void OnHammerSuggested(bool suggested)
    {
        // Enabling or disabling the Animator component plays or freezes the suggestion animation.
        hammerSuggestion.enabled = suggested;
    }

    /// <summary>
    /// Reads the unlocked flags once; nothing in this class subscribes to them, so callers must
    /// call this again after an unlock changes.
    /// </summary>
    public void RefreshToggleHammer()
    {
        hammerGUI.SetUnlocked(playerBoosterData.shovelUnlocked.Value);
        hammerStripeGUI.SetUnlocked(playerBoosterData.shovelStripeUnlocked.Value);
        hammerAreaGUI.SetUnlocked(playerBoosterData.shovelAreaUnlocked.Value);
    }

    /// <summary>
    /// Passing the current progress as both target and previous value makes the coroutine skip its
    /// loop and write the final text at once.
    /// </summary>
    private void RefreshRuleLimit()
    {
        RefreshRuleLimit(_gameRule.currentProgress, _gameRule.currentProgress);
    }

    private Coroutine coroutineRuleLimit;
    private void RefreshRuleLimit(float ruleLimit, float prevRuleLimit)
    {
        // Stops a running count so two coroutines never write the same text.
        if (coroutineRuleLimit != null)
        {
            StopCoroutine(coroutineRuleLimit);
        }
        coroutineRuleLimit = StartCoroutine(Coroutine_RefreshRuleLimit(ruleLimit, prevRuleLimit));

        // The warning runs only while the level is not won and the limit is at or below
        // ruleLimitToShowRemainingMoveUI.
        bool moveWarningEnable = !bookKeepingMatchThreeData.Win && ruleLimit <=
                                 _matchThreeSetting.ruleLimitToShowRemainingMoveUI;
        if (moveWarningEnable)
        {
            // The speed grows as the limit falls: with a threshold of 5, a maximum speed of 3 and
            // a limit of 2, t is (5-2)/5 = 0.6 and the speed is 1 + 0.6 * 2 = 2.2; at a limit of 0
            // it reaches 3.
            var animSpeedRaw= Mathf.Lerp(1, _matchThreeSetting.maxRulePopAnimationSpeed,((_matchThreeSetting.ruleLimitToShowRemainingMoveUI - ruleLimit)/_matchThreeSetting.ruleLimitToShowRemainingMoveUI));
            var animSpeed = Mathf.Clamp(animSpeedRaw, 1, _matchThreeSetting.maxRulePopAnimationSpeed);
            
            if (ruleEffectAnimator != null) ruleEffectAnimator.SetSpeed(animSpeed);
            
            if (ruleEffectAnimator != null) ruleEffectAnimator.Animate(true);
        }
        else
        {
            // Outside the warning the speed is reset to 1 so the next warning starts from normal
            // speed.
            if (ruleEffectAnimator != null) ruleEffectAnimator.SetSpeed(1f);
            if (ruleEffectAnimator != null) ruleEffectAnimator.Animate(false);
        }

    }

    /// <summary>
    /// Counts the displayed limit from prevRuleLimit toward the target by ruleLimitMoveSpeed per
    /// step, waiting ruleLimitDelay seconds between steps. For example, 10 to 7 at speed 1 shows 9,
    /// 8 and 7, then stops once the gap is within 0.1.
    /// </summary>
    private IEnumerator Coroutine_RefreshRuleLimit(float targetRuleLimit, float prevRuleLimit)
    {
        var currentRule = prevRuleLimit;
        // One WaitForSeconds instance is reused for every step of the loop.
        var waitRuleDelay = new WaitForSeconds(_matchThreeSetting.ruleLimitDelay);
        while (Math.Abs(targetRuleLimit - currentRule) > 0.1f)
        {
            currentRule = Mathf.MoveTowards(currentRule, targetRuleLimit, _matchThreeSetting.ruleLimitMoveSpeed);
            if (currentRule > targetRuleLimit)
            {
                currentRule = targetRuleLimit;
            }
            this.textRuleLimit.text = _gameRule.GetCurrentProgressString(currentRule);

            yield return waitRuleDelay;
        }
        // The final text comes from the rule's own current string, not from the interpolated
        // value.
        this.textRuleLimit.text = _gameRule.currentProgressString;

        // Cleared at the end so the next refresh does not try to stop a finished coroutine.
        coroutineRuleLimit = null;
    }

    private void InitGoalProgress()
    {
        int goalCount = bookKeepingMatchThreeData.goalProgresses.Count;
        for (int i = 0; i < goalCount; i++)
        {
            // Instantiated through the container so the new panel receives its injections.
            var panelPrefab = _container.InstantiatePrefab(goalPanelPrefab, goalListParent);
            GUIPanelGoal panel = panelPrefab.GetComponent<GUIPanelGoal>();
            panel.SetGoalProgress(bookKeepingMatchThreeData.goalProgresses[i]);
            panelGoals.Add(panel);
        }
    }

    /// <summary>
    /// Any player move turns all three hammer toggles off, which fires their handlers with false
    /// and disarms the booster.
    /// </summary>
    private void OnPlayerMove(bool useTurn)
    {
        SetToggleHammer(false);
    }

    private void OnGameStateBeforeChanged(GameState prevGameState, GameState newGameState)
    {
        // Runs when the state leaves ON_SUCCESS.
        if (prevGameState == GameState.ON_SUCCESS)
        {
            // Deactivate all goals except collected coin
            for (int i = 0; i < goalListParent.childCount; i++)
            {
                // Children are compared with the coin panel, so the coin panel stays visible even
                // when it is one of goalListParent's children.
                if (goalListParent.GetChild(i).gameObject != this.panelCollectedCoin)
                {
                    goalListParent.GetChild(i).gameObject.SetActive(false);
                }
            }

            this.panelCollectedCoin.gameObject.SetActive(true);
        }
    }

    private void OnGameStateChanged(GameState newGameState)
    {
        // On success the hammers are locked and the rule limit is redrawn; the warning animation
        // turns off whenever bookKeepingMatchThreeData.Win is true.
        if (newGameState == GameState.ON_SUCCESS)
        {
            this.hammerGUI.toggleHammer.interactable = false;
            this.hammerStripeGUI.toggleHammer.interactable = false;
            this.hammerAreaGUI.toggleHammer.interactable = false;

            RefreshRuleLimit();
        }
    }

    /// <summary>
    /// Does nothing when the toggle is turned off or the player still has this booster. Otherwise
    /// it switches the toggle back off, pauses the game and opens the not-enough-booster panel.
    /// </summary>
    private void OnToggleHammer(bool isOn, HammerGUIGame hammerGUI)
    {
        if (!isOn)
        {
            return;
        }

        if (playerBoosterDataMutator.GetBoosterAmount(hammerGUI.shovelBoosterData.boosterType) > 0)
        {
            return;
        }

        hammerGUI.toggleHammer.isOn = false;
        hammerGUI.toggleHammerGlow.SetActive(false);
        

        _gameController.PauseGame();
        _uiEvent.TriggerChangeActiveState(EnumButtonBehavior.GoToState, EnumState.MoreHammer);
        // The callback given to SetBooster pops the UI state and unpauses, so the game stays
        // paused until the panel invokes it.
        _panelNotEnoughBooster.SetBooster(hammerGUI.shovelBoosterData, false, () =>
        {
            _uiEvent.TriggerChangeActiveState(EnumButtonBehavior.PopState, EnumState.None);
            _gameController.UnPauseGame();
        });

    }

    private void RefreshHammerCount(HammerGUIGame hammerGUI)
    {
        int hammerAmount = playerBoosterDataMutator.GetBoosterAmount(hammerGUI.shovelBoosterData.boosterType);
        // A positive amount shows the number; zero or less hides it and shows the plus icon
        // instead. The text is written in both cases.
        hammerGUI.textHammerAmount.gameObject.SetActive(hammerAmount > 0);
        hammerGUI.plusHammerIcon.gameObject.SetActive(hammerAmount <= 0);
        hammerGUI.textHammerAmount.text = hammerAmount.ToString();
    }

    private void OnTapToSkipButtonClicked()
    {
        // Skipping is left to the skip system; this class only shows the button.
        _skipSugarRushSystem.SkipSugarRush();
    }
    private void OnSugarRushBegin()
    {
        // Shows the skip panel at the start of sugar rush; nothing in this class hides it again.
        tapToSkipPanelObject.gameObject.SetActive(true);
        buttonTapToSkip.interactable = true;
    }

    private void OnRuleLimitChanged(float currLimit, float prevLimit)
    {
        // A limit of zero or below disables all three hammers and any positive limit enables them,
        // so this handler, OnGameStateChanged and the boosterReady binding all write the same
        // property and the last write wins.
        bool disableToggle = currLimit <= 0;
        if (hammerGUI != null && hammerGUI.toggleHammer != null)
        {
            hammerGUI.toggleHammer.interactable = !disableToggle;
        }

        if (hammerAreaGUI != null && hammerAreaGUI.toggleHammer != null)
        {
            hammerAreaGUI.toggleHammer.interactable = !disableToggle;
        }

        if (hammerStripeGUI != null && hammerStripeGUI.toggleHammer != null)
        {
            hammerStripeGUI.toggleHammer.interactable = !disableToggle;
        }
    }

    private void OnBackButtonPressed()
    {
        // Only NONE and DIALOG_SURRENDER are handled; back presses while any other modal is open
        // change nothing.
        switch (_gameplayUIStateManager.currentModal)
        {
            case GameModal.NONE:
                Debug.Log("TODO replace pause with surrender modal");
                _gameplayUIStateManager.currentModal = GameModal.DIALOG_SURRENDER;
                break;
            case GameModal.DIALOG_SURRENDER:
                _gameplayUIStateManager.currentModal = GameModal.NONE;
                break;
        }
    }

    public void QuitGame()
    {
        // Whether the game quits is decided by the quit system.
        _quitSystem.TryToQuit();
    }

    public void SetToggleHammer(bool check)
    {
        // Setting isOn fires onValueChanged on each toggle whose value actually changes, so this
        // also runs the glow, arm and count handlers.
        hammerGUI.toggleHammer.isOn = check;
        hammerStripeGUI.toggleHammer.isOn = check;
        hammerAreaGUI.toggleHammer.isOn = check;
    }

    public void SetToggleHammerInteractable(bool interactable)
    {
        // Changes only interactability; the isOn state and the armed booster are left as they are.
        hammerGUI.toggleHammer.interactable = interactable;
        hammerStripeGUI.toggleHammer.interactable = interactable;
        hammerAreaGUI.toggleHammer.interactable = interactable;
    }

    public void DoToggleHammer(bool check, BoosterType boosterType, GameModal gameModal)
    {
        // The input controller is told whether a booster is armed before the active booster is
        // chosen.
        _playerInputController.SetOnInGameBooster(check);
        if (check)
        {
            _inGameBoosterController.SetActiveBooster(boosterType);
        }
        else
        {
            _inGameBoosterController.SetActiveBooster(BoosterType.NONE);
        }

        // The modal is claimed only when none is open, so an already open dialog such as surrender
        // is kept; turning the hammer off does not reset the modal here.
        if (_gameplayUIStateManager.currentModal.Equals(GameModal.NONE))
        {
            _gameplayUIStateManager.currentModal = gameModal;
        }
    }

    public void ToggleSettings()
    {
        // Flipping isOn fires onValueChanged, which reaches OnToggleSetting through the listener
        // added in Start.
        toggleSettings.isOn = !toggleSettings.isOn;
    }

    public void OnToggleSetting(bool value)
    {
        // The settings menu opens with the Trigger-Enter animator trigger and closes with
        // Trigger-Exit.
        if (value)
        {
            settingAnimator.SetTrigger("Trigger-Enter");
        }
        else
        {
            settingAnimator.SetTrigger("Trigger-Exit");
        }
    }

    public void ShowTutorial()
    {
        // After a win the tutorial request is ignored.
        if (!bookKeepingMatchThreeData.Win)
        {
            _uiEvent.TriggerChangeActiveState(EnumButtonBehavior.GoToState, EnumState.MatchThree_HowToPlay);
        }
    }

    /// <summary>
    /// Linear search by each goal's dataTarget using Equals; it returns the first match, or null
    /// when none matches or before Start has filled the list.
    /// </summary>
    public GUIPanelGoal GetPanelGoal(AbstractAssetData enData)
    {
        int goalCount = panelGoals.Count;
        for (int i = 0; i < goalCount; i++)
        {
            if (panelGoals[i].goalProgress.goal.dataTarget.Equals(enData))
            {
                return panelGoals[i];
            }
        }
        return null;
    }
}
