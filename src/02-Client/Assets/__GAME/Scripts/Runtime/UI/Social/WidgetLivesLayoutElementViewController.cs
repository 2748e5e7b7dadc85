/*
 * Drives the lives widget button and its indicator dot in the social UI. While enabled, it listens
 * to the send, receive and claim-life signals, and each of these re-evaluates whether the inbox
 * indicator should be visible from the player's social data. Clicking the button shows a blocker
 * and fetches social data over the network. It then routes to the lives inbox, or to a modal
 * saying the inbox is empty or the connection failed.
 */
using DG.Tweening;
using Fentaza.Dreamscapes;
using GlobalSignal = Fentaza.Dreamscapes.GlobalSignal;
using Fentaza.Dreamscapes.UI;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using Zenject;

public class WidgetLivesLayoutElementViewController : PrefabBasedMono
{
    public Button buttonWidgetLives;
    public Transform indicator;

    [Inject] private UIEvent _uiEvent;
    
    [Inject] private SocialService _socialService;

    [Inject] private BookKeepingSocialData _bookKeepingSocialData;

    [Inject] private GlobalSignal.SendSocialEventSignal sendSocialEventSignal;
    [Inject] private GlobalSignal.ClaimLifeSignal claimLifeSignal;
    [Inject] private GlobalSignal.ReceiveSocialEventSignal receiveSocialEventSignal;

    #region Reset

    public override void Reset()
    {
    }

    #endregion

    /// <summary>
    /// Each listener added here is removed in OnDisable, so the widget reacts to signals only while
    /// active. The indicator is also refreshed here because signals fired while the widget was
    /// disabled were not seen.
    /// </summary>
    void OnEnable()
    {
        buttonWidgetLives.onClick.AddListener(HandleOnWidgetLivesButtonClicked);
        sendSocialEventSignal.Listen(OnSendSocialEvent);
        receiveSocialEventSignal.Listen(OnReceiveSocialEvent);
        claimLifeSignal.Listen(OnClaimLife);

        indicator.gameObject.SetActive(_bookKeepingSocialData.playerSocialData.ShouldShowInboxWidgetIndicator());

        _bookKeepingSocialData.isReceivingNewRequest.ObserveEveryValueChanged(x => x.Value).Subscribe(isTrue =>
        {
            _bookKeepingSocialData.playerSocialData.ShouldShowInboxWidgetIndicator();
        });
    }

    void OnDisable()
    {
        buttonWidgetLives.onClick.RemoveListener(HandleOnWidgetLivesButtonClicked);
        sendSocialEventSignal.Unlisten(OnSendSocialEvent);
        receiveSocialEventSignal.Unlisten(OnReceiveSocialEvent);
        claimLifeSignal.Unlisten(OnClaimLife);
    }

    private void OnSendSocialEvent(AnalyticsConst.SocialEventType eventType, int count)
    {
        indicator.gameObject.SetActive(_bookKeepingSocialData.playerSocialData.ShouldShowInboxWidgetIndicator());
    }
    
    private void OnReceiveSocialEvent(AnalyticsConst.SocialEventType eventType, int count)
    {
        indicator.gameObject.SetActive(_bookKeepingSocialData.playerSocialData.ShouldShowInboxWidgetIndicator());
    }
    
    private void OnClaimLife(int count)
    {
        indicator.gameObject.SetActive(_bookKeepingSocialData.playerSocialData.ShouldShowInboxWidgetIndicator());
    }

    private void HandleOnWidgetLivesButtonClicked()
    {
        _uiEvent.ShowModal(EnumState.Transition_BlockerModal);

        // Until hasFetchedSocialData is set, the fetches run one after another: friends, player
        // social data, friend scores, then new requests. Each starts only after the previous one
        // emits, and only the new-requests result is passed on. Afterwards, only new requests are
        // fetched.
        var fetchInboxRequestObservable = !_bookKeepingSocialData.hasFetchedSocialData
            ? _socialService.FetchFriendData()
                .SelectMany(_ => _socialService.FetchPlayerSocialData(),
                    (fetchFriendsRes, fetchSocialPlayerDataRes) => new
                        {fetchFriendsRes, fetchSocialPlayerDataRes})
                .SelectMany(a => _socialService.FetchFriendScores(), (a, fetchScoresRes) => new {a, fetchScoresRes})
                .SelectMany(a => _socialService.FetchNewRequests(),
                    (a, fetchRequestsRes) => fetchRequestsRes)
            
            : _socialService.FetchNewRequests().Select(fetchRequestsRes => fetchRequestsRes);

        // The emitted response is not read. The destination is chosen from the player's social
        // data as it stands after the fetches, using the same check that drives the indicator.
        fetchInboxRequestObservable
            .Subscribe(res =>
                {
                    if (_bookKeepingSocialData.playerSocialData.ShouldShowInboxWidgetIndicator())
                        _uiEvent.TriggerChangeActiveState(EnumButtonBehavior.GoToState, EnumState.Lives_Inbox);
                    else
                        _uiEvent.TriggerChangeActiveState(EnumButtonBehavior.GoToState,
                            EnumState.Modal, new ModalStruct("notif-empty-inbox"));
                },
                ex =>
                {
                    // An error from any step of the chain ends here and shows the no-connection
                    // modal instead of either inbox route.
                    _uiEvent.TriggerChangeActiveState(EnumButtonBehavior.GoToState,
                        EnumState.Modal, new ModalStruct("notif-no-connection"));
                });
    }
}
