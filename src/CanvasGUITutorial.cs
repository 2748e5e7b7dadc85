/*
 * Drives the How To Play window, which pages through the tutorial manager's list of entity
 * tutorials and shows each entry's localized name, description, icon and image. It reacts to UI
 * state changes. When How To Play is entered with GoToState, it jumps to any pending unseen
 * tutorial page, clears that index and pauses the game. When that state is popped, it unpauses.
 * Prev and Next move within the list's bounds, and RefreshPage redraws the content and the
 * visibility of both buttons. OK and Close both pop the UI state. Listeners are added in OnEnable
 * and removed in OnDisable.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Fentaza.Dreamscapes;
using Fentaza.Dreamscapes.UI;
using Zenject;

public class CanvasGUITutorial : PrefabBasedMono
{
    [Inject]
    private GameController _gameController;

    [Inject]
    private GameplayTutorialManager _gameplayTutorialManager;

    [Inject]
    private UIEvent _uiEvent;

    [Inject]
    private UIModel _uiModel;

    [Inject]
    private UIModelStateChangedSignal _uiModelStateChangedSignal;

    [Inject]
    private BookKeepingMatchThreeData bookKeepingMatchThreeData;

    private Canvas _canvas;

    // How To Play currently opened page
    private int currPage = 0;

    public Text tutorialNameText;

    public Image tutorialEntityImage;

    public Image tutorialImage;
    public Text tutorialDescriptionText;
    public Button buttonOK, buttonClose, buttonPrev, buttonNext;

    public override void Reset()
    {

    }

    private void Awake()
    {
        _canvas = GetComponent<Canvas>();
    }

    private void OnEnable()
    {
        buttonOK.onClick.AddListener(Close);
        buttonClose.onClick.AddListener(Close);

        buttonPrev.onClick.AddListener(PrevPage);
        buttonNext.onClick.AddListener(NextPage);

        _uiModelStateChangedSignal.Listen(HandleUIStateChangedSignal);
    }

    private void Start()
    {
        // Initial state
        buttonPrev.interactable = false;
        buttonPrev.gameObject.SetActive(false);

        // With zero or one entry there is nothing to page to, so Next starts hidden. RefreshPage
        // repeats the same test whenever the page changes.
        if (_gameplayTutorialManager.entitySpecficTutorialDataList.Count <= 1)
        {
            buttonNext.interactable = false;
            buttonNext.gameObject.SetActive(false);
        }

        RefreshPage();
    }

    private void OnDisable()
    {
        buttonOK.onClick.RemoveListener(Close);
        buttonClose.onClick.RemoveListener(Close);

        buttonPrev.onClick.RemoveListener(PrevPage);
        buttonNext.onClick.RemoveListener(NextPage);

        _uiModelStateChangedSignal.Unlisten(HandleUIStateChangedSignal);
    }

    private void HandleUIStateChangedSignal(EnumButtonBehavior buttonBehavior, EnumState newState)
    {
        UIState activeState = _uiModel.activeState;

        // pause the game on pushing state MatchThree_HowToPlay here
        if (activeState.Name.Equals(EnumState.MatchThree_HowToPlay) 
            && buttonBehavior == EnumButtonBehavior.GoToState)
        {
            // unseenTutorialIndex uses -1 for none. An index at or beyond the list count is
            // ignored and the current page is kept. For example, index 2 with 4 entries opens page
            // 2.
            if (
                bookKeepingMatchThreeData.unseenTutorialIndex != -1
                && bookKeepingMatchThreeData.unseenTutorialIndex < _gameplayTutorialManager.entitySpecficTutorialDataList.Count)
            {
                currPage = bookKeepingMatchThreeData.unseenTutorialIndex;
            }

            RefreshPage();
            // Cleared after use, so a later reopen keeps the current page instead of jumping
            // again.
            bookKeepingMatchThreeData.unseenTutorialIndex = -1;

            _gameController.PauseGame();
        }

        // resume the game on popping state MatchThree_HowToPlay here
        UIState prevState = _uiModel.prevState;
        // Checked separately from the branch above. A PopState that leaves How To Play resumes the
        // game that was paused when the state was entered.
        if (prevState.Name.Equals(EnumState.MatchThree_HowToPlay)
            && buttonBehavior == EnumButtonBehavior.PopState)
        {
            _gameController.UnPauseGame();
        }
    }

    public void PrevPage()
    {
        if (currPage > 0)
        {
            currPage -= 1;
            RefreshPage();
        }
    }

    public void NextPage()
    {
        // The upper bound is Count - 1. On an empty list that bound is -1, so Next never advances.
        if (currPage < _gameplayTutorialManager.entitySpecficTutorialDataList.Count - 1)
        {
            currPage += 1;
            RefreshPage();
        }
    }

    private void RefreshPage()
    {
        // A page at or past the end of the list leaves the previous content and buttons untouched.
        // This also covers an empty list at page 0.
        if (currPage < _gameplayTutorialManager.entitySpecficTutorialDataList.Count)
        {
            // The name and the description are both looked up from the entity data's name, under
            // the "Pieces/" and "How to Play/" prefixes respectively.
            string translatedEntityNameText = LocalizationWrapper.GetTranslation("Pieces/" + _gameplayTutorialManager.entitySpecficTutorialDataList[currPage].expectedEntityData.name, true);

            tutorialNameText.text = translatedEntityNameText;
            tutorialEntityImage.sprite = _gameplayTutorialManager.entitySpecficTutorialDataList[currPage].tutorialIcon;

            tutorialImage.sprite = _gameplayTutorialManager.entitySpecficTutorialDataList[currPage].tutorialSprite;

            string translatedDescriptionText = LocalizationWrapper.GetTranslation("How to Play/" + _gameplayTutorialManager.entitySpecficTutorialDataList[currPage].expectedEntityData.name, true);
            tutorialDescriptionText.text = translatedDescriptionText;

            buttonPrev.interactable = (currPage > 0);
            buttonPrev.gameObject.SetActive(currPage > 0);

            // Next is shown only when another page follows. With 3 entries it is visible on pages
            // 0 and 1 and hidden on page 2.
            buttonNext.interactable = (_gameplayTutorialManager.entitySpecficTutorialDataList.Count > 1) && (currPage < _gameplayTutorialManager.entitySpecficTutorialDataList.Count - 1);
            buttonNext.gameObject.SetActive((_gameplayTutorialManager.entitySpecficTutorialDataList.Count > 1) && (currPage < _gameplayTutorialManager.entitySpecficTutorialDataList.Count - 1));
        }
    }

    public void Close()
    {
        // Pops back to the previous UI state. If the model then signals a PopState leaving How To
        // Play, HandleUIStateChangedSignal resumes the game.
        _uiEvent.TriggerChangeActiveState(EnumButtonBehavior.PopState);
    }
}
