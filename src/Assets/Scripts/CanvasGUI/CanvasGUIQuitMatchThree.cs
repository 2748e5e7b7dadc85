/*
 * Shows the in-level quit dialog. SetCanvasActive(true) pushes the MatchThree_Quit UI state, fills
 * goal panels with current progress, picks the info text and pauses the game.
 * SetCanvasActive(false) pops that state only while it is still the active one, then unpauses.
 * Goal panels are built on the first show and updated in place afterwards. Both quit and close
 * hide the dialog, and quit then requests a surrender.
 */
using System.Collections.Generic;
using I2.Loc;
using Fentaza.Dreamscapes;
using Fentaza.Dreamscapes.UI;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class CanvasGUIQuitMatchThree : PrefabBasedMono
{
    [Inject]
    DiContainer _container;
    [Inject]
    ZenjectSceneLoader _sceneLoader;
    [Inject]
    BookKeepingMatchThreeData bookKeepingMatchThreeData;
    [Inject]
    GameController _gameController;
    [Inject]
    QuitSystem _quitSystem;
    [Inject]
    BookKeepingMatchThreeLoadData bookKeepingMatchThreeLoadData;
    [Inject]
    UIModel _uiModel;
    [Inject]
    UIEvent _uiEvent;
    List<GUIPanelGoalIntro> GUIPanelGoalIntroList;

    /// <summary>
    /// Set after the first LoadGoalProgress. From then on, GUIPanelGoalIntroList is reused, and
    /// index i in that list matches goalProgresses[i].
    /// </summary>
    bool isGoalIniated = false;

    public Transform goalPanelListContainer;
    public GameObject goalPanelPrefab;
    public Localize textInfoLocalization;
    public Button buttonClose;
    public Button buttonContinue;
    public Button buttonQuit;

    public override void Reset()
    {
    }
    void OnEnable()
    {
        buttonClose.onClick.AddListener(Close);
        buttonContinue.onClick.AddListener(Close);
        buttonQuit.onClick.AddListener(QuitMatchThree);
    }

    void OnDisable()
    {
        buttonClose.onClick.RemoveListener(Close);
        buttonContinue.onClick.RemoveListener(Close);
        buttonQuit.onClick.RemoveListener(QuitMatchThree);
    }

    void Awake()
    {
        GUIPanelGoalIntroList = new List<GUIPanelGoalIntro>();
    }

    public void SetCanvasActive(bool active)
    {
        if( active )
        {
            _uiEvent.TriggerChangeActiveState( EnumButtonBehavior.GoToState, EnumState.MatchThree_Quit );

            LoadGoalProgress();
            RefreshTextInfo();
            _gameController.PauseGame();
        }
        else
        {
            UIState uIState = _uiModel.activeState;
            // Pops only while MatchThree_Quit is the active state, so another state that is active
            // at that point is not popped.
            if(uIState.Name.Equals( EnumState.MatchThree_Quit ))
            {
                _uiEvent.TriggerChangeActiveState( EnumButtonBehavior.PopState, EnumState.None );
            }

            _gameController.UnPauseGame();
        }
    }

    void LoadGoalProgress()
    {
        var goalLength = bookKeepingMatchThreeData.goalProgresses.Count;

        if (!isGoalIniated)
        {
            goalPanelListContainer.DestroyChildren();
        }

        for (var i = 0; i < goalLength; i++)
        {
            if (!isGoalIniated)
            {
                var obj = _container.InstantiatePrefab(goalPanelPrefab).GetComponent<GUIPanelGoalIntro>();
                obj.transform.SetParent(goalPanelListContainer, false);
                obj.SetGoalProgress(bookKeepingMatchThreeData.goalProgresses[i], true);
                GUIPanelGoalIntroList.Add(obj);
            }
            else
            {
                // Needs goalProgresses to be no longer than it was at the first show, because
                // panels are looked up by the same index.
                GUIPanelGoalIntroList[i].SetGoalProgress(bookKeepingMatchThreeData.goalProgresses[i], true);
            }

        }

        isGoalIniated = true;
    }

    void RefreshTextInfo()
    {
        // A null or empty currentStateId selects the default info term; any other value selects
        // the event variant.
        if (string.IsNullOrEmpty(bookKeepingMatchThreeLoadData.currentStateId))
        {
            textInfoLocalization.SetTerm( "UI-new/quit/window/info" );
        }
        else
        {
            textInfoLocalization.SetTerm( "UI-new/quit/window/info_event" );
        }
    }
    public void QuitMatchThree()
    {
        // The dialog is hidden and the game unpaused before the surrender is requested.
        SetCanvasActive(false);

        _quitSystem.QuitSurrender();
    }

    public void Close()
    {
        SetCanvasActive(false);
    }
}
