/*
 * Shows a friend picker that either asks friends for lives or sends them lives, depending on the
 * window state held in the shared social bookkeeping data when the window becomes active. Enabling
 * the component wires the button listeners and subscribes to the window's active and inactive
 * events. Disabling it removes those listeners and hides every friend row. Each activation renders
 * the matching mode, clears the selection and shows only the friends not yet asked or sent to. The
 * selection is kept as a list of friend ids, which the action button sends as one social event of
 * type "life.ask" or "life.send".
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UniRx;
using UnityEngine.UI;
using Zenject;
using CotcSdk;
using Newtonsoft.Json;
using Fentaza.Dreamscapes;
using Fentaza.Dreamscapes.UI;

/// <summary>
/// 
/// This class has 2 states - AskLives and SendLives state. 
/// The state is taken from the BookKeepingSocialData's currentAskLifeWindowState when the window opens.
/// </summary>
public class AskSendLivesViewController : PrefabBasedMono
{
    [Header("Buttons")]
    public Button closeButton;
    public Button okButton;
    public Button askSendLifeButton;
    public Button selectAllFriendsButton;

    [Header("Text")]
    public Text sendLivesTitleText;
    public Text sendLivesSlotText;
    public Text sendLivesButtonText;

    public Text requestLivesTitleText;
    public Text requestLivesSlotText;
    public Text requestLivesButtonText;

    [Header("Others")]
    public Image selectAllFriendsCheckIcon;
    public Transform friendListLayoutGroup;
    public FriendSelectLayoutElementViewController friendSelectButtonPrefab;

    [Inject] BookKeepingSocialData _bookKeepingSocialData;
    [Inject] UIEvent _uiEvent;
    [Inject] SocialService _socialService;
    [Inject] DiContainer _container;

    /// <summary>
    /// Friend rows, created on the first population with friends and reused on later opens; null
    /// until then.
    /// </summary>
    List<FriendSelectLayoutElementViewController> friendSelectButtons;
    /// <summary>
    /// Ids picked for the next send; kept free of duplicates through AddUnique.
    /// </summary>
    List<string> selectedFriendIds;
    UIWindowBehaviour uiWindowBehaviour;

    bool isAllFriendsSelected = false;
    /// <summary>
    /// Number of friend rows shown after the last population, used to decide whether every visible
    /// friend is selected.
    /// </summary>
    int numOfPlayersAvailableForSendEvent = 0;

    public override void Reset()
    {
        
    }

    void Awake()
    {
        // Taken in Awake so it exists before OnEnable subscribes to its window events.
        uiWindowBehaviour = this.GetComponent<UIWindowBehaviour>();
    }

	void OnEnable()
    {
        closeButton.onClick.AddListener(HandleOnCloseButtonClicked);
        okButton.onClick.AddListener(HandleOnOkButtonClicked);
        askSendLifeButton.onClick.AddListener(HandleOnAskSendLifeButtonClicked);
        selectAllFriendsButton.onClick.AddListener(HandleOnSelectAllFriendsButtonClicked);

        selectedFriendIds = new List<string>();
        numOfPlayersAvailableForSendEvent = 0;

        // Rendering happens on window activation rather than on enable, so the state is read each
        // time the window is shown.
        uiWindowBehaviour.OnWindowActive_Evt += Open;
        uiWindowBehaviour.OnWindowInactive_Evt += Close;
    }

    void OnDisable()
    {
        closeButton.onClick.RemoveAllListeners();
        okButton.onClick.RemoveAllListeners();
        askSendLifeButton.onClick.RemoveAllListeners();
        selectAllFriendsButton.onClick.RemoveAllListeners();

        selectedFriendIds.Clear();
        // Rows are hidden here; Open later shows only the rows that are still eligible.
        DisableFriendListGameObjects();

        uiWindowBehaviour.OnWindowActive_Evt -= Open;
        uiWindowBehaviour.OnWindowInactive_Evt -= Close;
    }

    protected virtual void Open()
    {
        BookKeepingSocialData.AskLifeWindowState state = _bookKeepingSocialData.currentAskLifeWindowState;
        SetState(state);

        // Runs before PopulateFriendList, which recounts the visible rows; the action button stays
        // disabled until a friend is picked.
        ResetSelectedFriends();
        PopulateFriendList();
    }

    void Close()
    {

    }

    void SetState(BookKeepingSocialData.AskLifeWindowState state)
    {
        // Any state other than ASK_LIFE is treated as send mode.
        bool isRequestState = state == BookKeepingSocialData.AskLifeWindowState.ASK_LIFE;
        // Everything is hidden first, so only the chosen mode's elements end up visible.
        RenderResetState();

        if (isRequestState)
        {
            RenderRequestLifeState(_bookKeepingSocialData.CanAskLife());
        }
        else
        {
            RenderSendLifeState(_bookKeepingSocialData.CanSendLife());
        }
    }

    void RenderRequestLifeState(bool canAskLife)
    {
        // When asking is not possible, the picker is replaced by a message and an OK button; when
        // it is possible, the reverse.
        okButton.gameObject.SetActive(!canAskLife);

        requestLivesSlotText.gameObject.SetActive(!canAskLife);
        // The message text depends on the friend count: an empty friend list gets the no-friend
        // text, otherwise the finished-requests text.
        requestLivesSlotText.text = _bookKeepingSocialData.friendInfos.Count > 0 ? LocalizationWrapper.GetTranslation("UI-new/ask_send_lives/text/finish_request_lives") : LocalizationWrapper.GetTranslation("UI-new/ask_send_lives/text/ask-no-friend");

        askSendLifeButton.gameObject.SetActive(canAskLife);
        selectAllFriendsButton.gameObject.SetActive(canAskLife);
        friendListLayoutGroup.gameObject.SetActive(canAskLife);

        requestLivesTitleText.gameObject.SetActive(true);
        requestLivesButtonText.gameObject.SetActive(true);
    }

    void RenderSendLifeState(bool canSendLife)
    {
        okButton.gameObject.SetActive(!canSendLife);

        sendLivesSlotText.gameObject.SetActive(!canSendLife);
        // Same choice as the request mode: no friends gives the no-friend text, otherwise the
        // finished-sending text.
        sendLivesSlotText.text = _bookKeepingSocialData.friendInfos.Count > 0 ? LocalizationWrapper.GetTranslation("UI-new/ask_send_lives/text/finish_send_lives") : LocalizationWrapper.GetTranslation("UI-new/ask_send_lives/text/send-no-friend");

        askSendLifeButton.gameObject.SetActive(canSendLife);
        selectAllFriendsButton.gameObject.SetActive(canSendLife);
        friendListLayoutGroup.gameObject.SetActive(canSendLife);

        sendLivesTitleText.gameObject.SetActive(true);
        sendLivesButtonText.gameObject.SetActive(true);
    }

    void RenderResetState()
    {
        sendLivesTitleText.gameObject.SetActive(false);
        sendLivesButtonText.gameObject.SetActive(false);
        sendLivesSlotText.gameObject.SetActive(false);

        requestLivesTitleText.gameObject.SetActive(false);
        requestLivesButtonText.gameObject.SetActive(false);
        requestLivesSlotText.gameObject.SetActive(false);

        askSendLifeButton.gameObject.SetActive(false);
        okButton.gameObject.SetActive(false);

        friendListLayoutGroup.gameObject.SetActive(false);
        selectAllFriendsCheckIcon.gameObject.SetActive(false);

        selectAllFriendsButton.gameObject.SetActive(false);
    }

    /// <summary>
    /// The select-all check icon and isAllFriendsSelected are not touched here; RenderResetState
    /// hides the icon.
    /// </summary>
    void ResetSelectedFriends()
    {
        selectedFriendIds.Clear();
        numOfPlayersAvailableForSendEvent = 0;
        askSendLifeButton.interactable = false;
    }

    void PopulateFriendList()
    {
        bool show = false;
        numOfPlayersAvailableForSendEvent = 0;
        // On reopen, existing rows are not rebuilt; only their visibility and the visible count
        // are refreshed, so the set of rows stays as it was at the first population.
        if (friendSelectButtons != null && friendSelectButtons.Count > 0)
        {
            for (int i = 0; i < friendSelectButtons.Count; i++)
            {
                // In ask mode a friend is shown only if not already in the asked list; in send
                // mode, only if not in the sent list.
                show = GetCotcEventTypeFromActiveWindowState() == "life.ask" ?
                    !_bookKeepingSocialData.playerSocialData.askedLifeFriendList.Contains(friendSelectButtons[i].friendId) :
                    !_bookKeepingSocialData.playerSocialData.sentLifeFriendList.Contains(friendSelectButtons[i].friendId);
                
                friendSelectButtons[i].gameObject.SetActive(show);
                if (show) 
                {
                    numOfPlayersAvailableForSendEvent += 1;
                }
            }
        }
        else
        {
            // With no friends, no rows are built and friendSelectButtons stays null, so the next
            // open checks again.
            if (_bookKeepingSocialData.friendInfos != null && _bookKeepingSocialData.friendInfos.Count != 0)
            {
                friendSelectButtons = new List<FriendSelectLayoutElementViewController>();
                foreach (KeyValuePair<string, FriendInfo> friend in _bookKeepingSocialData.friendInfos)
                {
                    // Created through the DI container so the row's own injected fields get
                    // filled.
                    FriendSelectLayoutElementViewController friendSelectButton = _container.InstantiatePrefabForComponent<FriendSelectLayoutElementViewController>(friendSelectButtonPrefab);
                    friendSelectButton.PopulateData(friend.Key, friend.Value);

                    friendSelectButtons.Add(friendSelectButton);
                    // The foreach variable is a fresh copy on each pass, so each listener captures
                    // its own friend's key.
                    friendSelectButton.selectButton.onClick.AddListener( () => { OnFriendButtonSelected(friendSelectButton, friend.Key); } );
                }

                // The parameters are swapped, so rows sort in descending order of last cleared
                // level: levels 3, 12 and 7 come out as 12, 7 and 3.
                friendSelectButtons.Sort((y, x) => x.friendInfo.lastClearedLevel.CompareTo(y.friendInfo.lastClearedLevel));

                for (int i = 0; i < friendSelectButtons.Count; i++)
                {
                    // Rows are parented after sorting so their order under the layout group
                    // follows the sorted order; localScale is then reset to one.
                    friendSelectButtons[i].transform.SetParent(friendListLayoutGroup);
                    friendSelectButtons[i].transform.localScale = Vector3.one;

                    show = GetCotcEventTypeFromActiveWindowState() == "life.ask" ?
                        !_bookKeepingSocialData.playerSocialData.askedLifeFriendList.Contains(friendSelectButtons[i].friendId) :
                        !_bookKeepingSocialData.playerSocialData.sentLifeFriendList.Contains(friendSelectButtons[i].friendId);

                    friendSelectButtons[i].gameObject.SetActive(show);

                    if (show)
                    {
                        numOfPlayersAvailableForSendEvent += 1;
                    }

                }
            }
        }
    }

    void DisableFriendListGameObjects()
    {
        if (friendSelectButtons == null)
        {
            return;
        }

        foreach (FriendSelectLayoutElementViewController friendSelectButton in friendSelectButtons)
        {
            friendSelectButton.gameObject.SetActive(false);
        }
    }

    void HandleOnCloseButtonClicked()
    {
        // Close and OK act the same way: they dismiss the modal and pop the UI state.
        _uiEvent.CloseModal();
        _uiEvent.TriggerChangeActiveState(EnumButtonBehavior.PopState);
    }

    void HandleOnOkButtonClicked()
    {
        _uiEvent.CloseModal();
        _uiEvent.TriggerChangeActiveState(EnumButtonBehavior.PopState);
    }

    /// <summary>
    /// To speed up for now, we'll let client send CotC events to his friend.
    /// </summary>
    void HandleOnAskSendLifeButtonClicked()
    {
        // The event type is read again from the bookkeeping state at click time, not stored from
        // Open.
        _socialService.SendEvents(selectedFriendIds, GetCotcEventTypeFromActiveWindowState() )
            .Subscribe(res =>
            {
                // On success the selection is cleared before leaving the screen; on failure the
                // selection is kept and a no-connection modal is shown.
                SelectAllFriends(false);
                _uiEvent.TriggerChangeActiveState(EnumButtonBehavior.PopState);
            }, ex =>
            {
                _uiEvent.CloseModal();
                _uiEvent.TriggerChangeActiveState(EnumButtonBehavior.GoToState, EnumState.Modal, new ModalStruct("notif-no-connection"));
            });
    }

    string GetCotcEventTypeFromActiveWindowState()
    {
        return _bookKeepingSocialData.currentAskLifeWindowState == BookKeepingSocialData.AskLifeWindowState.ASK_LIFE ?
            "life.ask" : "life.send";
    }

    void HandleOnSelectAllFriendsButtonClicked()
    {
        // Toggles between selecting every visible friend and clearing all selections.
        SelectAllFriends(!isAllFriendsSelected);
    }

    void SelectAllFriends(bool isSelecting)
    {
        for (int i = 0; i < friendSelectButtons.Count; i++)
        {
            // Selecting skips hidden rows, so friends already asked or sent to are never added;
            // deselecting goes through every row.
            if (isSelecting && !friendSelectButtons[i].gameObject.activeSelf)
            {
                continue;
            }

            friendSelectButtons[i].OnSelected(isSelecting);

            if (isSelecting)
            {
                selectedFriendIds.AddUnique(friendSelectButtons[i].friendId);
            }
            else
            {
                selectedFriendIds.Remove(friendSelectButtons[i].friendId);
            }
        }

        // The flag and icon follow the requested action, not a count of selected rows.
        isAllFriendsSelected = isSelecting;

        selectAllFriendsCheckIcon.gameObject.SetActive(isSelecting);

        askSendLifeButton.interactable = selectedFriendIds.Count > 0;
    }

    void OnFriendButtonSelected(FriendSelectLayoutElementViewController button, string recipientId)
    {
        // isSelected is read before the toggle below, so a selected row is removed and an
        // unselected one is added.
        if (button.isSelected)
        {
            selectedFriendIds.Remove(recipientId);
        }
        else
        {
            selectedFriendIds.AddUnique(recipientId);
        }

        button.OnSelected(!button.isSelected);

        // Compares against the visible count: with 3 visible friends, picking the third makes 3 ==
        // 3 and shows the check icon; deselecting one clears it.
        isAllFriendsSelected = selectedFriendIds.Count == numOfPlayersAvailableForSendEvent;
        selectAllFriendsCheckIcon.gameObject.SetActive(isAllFriendsSelected);

        askSendLifeButton.interactable = selectedFriendIds.Count > 0;
    }
}
