/*
 * Shows the player's inbox of life events from friends: one row for received ask-life requests,
 * and rows for received send-life gifts in groups of up to five. Awake caches the window
 * behaviour, and OnEnable then hooks the close button and subscribes Open to the window's active
 * event, so each activation rebuilds the rows from _bookKeepingSocialData.playerSocialData. Every
 * row is a LivesInboxLayoutElementViewController instantiated through the Zenject container and
 * parented under inboxListParent. Rows are kept in fields and reused on later opens instead of
 * being destroyed.
 */
using System.Collections.Generic;
using Fentaza.Dreamscapes;
using GlobalSignal = Fentaza.Dreamscapes.GlobalSignal;
using Fentaza.Dreamscapes.UI;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class LivesInboxViewController : PrefabBasedMono
{
    public Button closeButton;
    public Transform inboxListParent;
    public LivesInboxLayoutElementViewController livesInboxLayoutElementPrefab;

    private UIWindowBehaviour uiWindowBehaviour;

    private LivesInboxLayoutElementViewController askLifeInboxLayoutElement;
    /// <summary>
    /// Send-life rows made so far, indexed by chunk order; grows on demand and is never shrunk, so
    /// extra rows are only hidden.
    /// </summary>
    private List<LivesInboxLayoutElementViewController> receiveLifeInboxLayoutElements;

    [Inject] private UIEvent _uiEvent;
    [Inject] private SocialService _socialService;
    [Inject] private BookKeepingRewardData _bookKeepingRewardData;
    [Inject] private BookKeepingPlayerData _bookKeepingPlayerData;
    [Inject] private BookKeepingSocialData _bookKeepingSocialData;
    [Inject] private RewardSpriteData _rewardSpriteData;
    [Inject] private LifeSystem _lifeSystem;
    [Inject] private DiContainer _container;
    [Inject] private GlobalSignal.ClaimLifeSignal _claimLifeSignal;

    #region Reset

    public override void Reset()
    {
    }

    #endregion

    private void OnEnable()
    {
        closeButton.onClick.AddListener(HandleOnCloseButtonClicked);
        // Uses uiWindowBehaviour, which Awake fills; Unity runs Awake before OnEnable on the same
        // object.
        uiWindowBehaviour.OnWindowActive_Evt += Open;
    }

    private void OnDisable()
    {
        closeButton.onClick.RemoveAllListeners();
    }

    private void Awake()
    {
        uiWindowBehaviour = GetComponent<UIWindowBehaviour>();
    }

    public virtual void Open()
    {
        PopulateData();
    }

    void PopulateData()
    {
        PopulateReceivedAskLifeDatas();
        PopulateReceivedSendLifeDatas();
    }

    void PopulateReceivedAskLifeDatas()
    {
        // The ask-life row is built once, on the first open, and reused afterwards.
        if (askLifeInboxLayoutElement == null)
        {
            askLifeInboxLayoutElement =
                _container.InstantiatePrefabForComponent<LivesInboxLayoutElementViewController>(
                    livesInboxLayoutElementPrefab);

            askLifeInboxLayoutElement.PopulateData(_bookKeepingSocialData.playerSocialData.receivedAskLifeDatas,
                "life.ask");

            askLifeInboxLayoutElement.transform.SetParent(inboxListParent);
            askLifeInboxLayoutElement.transform.localScale = Vector3.one;
        }

        // A null or empty list only hides the row, so it can be shown again on a later open.
        if (_bookKeepingSocialData.playerSocialData.receivedAskLifeDatas == null ||
            _bookKeepingSocialData.playerSocialData.receivedAskLifeDatas.Count == 0)
        {
            askLifeInboxLayoutElement.gameObject.SetActive(false);
        }
        else
        {
            askLifeInboxLayoutElement.PopulateData(_bookKeepingSocialData.playerSocialData.receivedAskLifeDatas,
                "life.ask");
            askLifeInboxLayoutElement.gameObject.SetActive(true);
        }
    }

    void PopulateReceivedSendLifeDatas()
    {
        // Hides every existing send-life row first, so rows beyond this open's chunk count stay
        // hidden, including when the list is now empty.
        if (receiveLifeInboxLayoutElements != null)
        {
            foreach (var element in receiveLifeInboxLayoutElements)
            {
                element.gameObject.SetActive(false);
            }
        }

        if (_bookKeepingSocialData.playerSocialData.receivedSendLifeDatas == null ||
            _bookKeepingSocialData.playerSocialData.receivedSendLifeDatas.Count == 0)
        {
            return;
        }

        if (receiveLifeInboxLayoutElements == null)
        {
            receiveLifeInboxLayoutElements = new List<LivesInboxLayoutElementViewController>();
        }

        // Entries are batched five to a row. With 12 entries, rows are filled when the count
        // reaches 5, 10 and 12 (the total), giving chunks of 5, 5 and 2.
        int cacheReceivedSendLifeCount = 0;
        int renderedReceiveLifeViewIndex = 0;
        var tempReceivedSendLifeDatas = new Dictionary<string, ReceivedFriendEventData>();
        foreach (var kvp in _bookKeepingSocialData.playerSocialData.receivedSendLifeDatas)
        {
            tempReceivedSendLifeDatas[kvp.Key] = kvp.Value;
            cacheReceivedSendLifeCount++;

            // Skips to the next entry unless a chunk of five is full or this is the last entry.
            if (cacheReceivedSendLifeCount % 5 != 0 &&
                cacheReceivedSendLifeCount !=
                _bookKeepingSocialData.playerSocialData.receivedSendLifeDatas.Count) continue;

            var chunkedTempReceivedSendLifeDatas = tempReceivedSendLifeDatas;
            // Reuses an existing row at this index when there is one; otherwise creates a row and
            // appends it, which keeps list index equal to chunk index.
            if (renderedReceiveLifeViewIndex < receiveLifeInboxLayoutElements.Count)
            {
                receiveLifeInboxLayoutElements[renderedReceiveLifeViewIndex].PopulateData(
                    chunkedTempReceivedSendLifeDatas, "life.send");
                receiveLifeInboxLayoutElements[renderedReceiveLifeViewIndex].gameObject.SetActive(true);
                renderedReceiveLifeViewIndex++;
            }
            else
            {
                var layoutElement =
                    _container.InstantiatePrefabForComponent<LivesInboxLayoutElementViewController>(
                        livesInboxLayoutElementPrefab);
                layoutElement.PopulateData(chunkedTempReceivedSendLifeDatas,
                    "life.send");

                layoutElement.transform.SetParent(inboxListParent);
                layoutElement.transform.localScale = Vector3.one;

                receiveLifeInboxLayoutElements.Add(layoutElement);
                renderedReceiveLifeViewIndex++;
            }

            // A fresh dictionary per chunk, so the one already passed to a row is not added to by
            // the next chunk.
            tempReceivedSendLifeDatas = new Dictionary<string, ReceivedFriendEventData>();
        }
    }

    private void HandleOnCloseButtonClicked()
    {
        // Closing pops the current UI state rather than switching to a named one.
        _uiEvent.TriggerChangeActiveState(EnumButtonBehavior.PopState, EnumState.None);
    }
}
