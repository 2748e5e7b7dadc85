/*
 * Renders one grouped inbox entry for friends' life events: "life.ask" entries offer to send lives
 * back, and "life.send" entries offer to claim the received lives. PopulateData sets the mode and
 * message, then loads the senders' avatars one at a time into a pool of photo elements that is
 * reused. Sending replies with a "life.send" event to every sender in the group. Claiming removes
 * up to as many received entries as the player has room for, saves the social data, and only after
 * a successful save raises the player's life, fires the claim signal and opens the reward screen.
 * A failed save puts the received entries back.
 */
using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using CotcSdk;
using Zenject;
using System.Linq;
using Fentaza.Dreamscapes;
using GlobalSignal = Fentaza.Dreamscapes.GlobalSignal;
using Fentaza.Dreamscapes.UI;

public class LivesInboxLayoutElementViewController : PrefabBasedMono
{
    [Header("Send Lives")]
    public Transform sendLivesParent;
    public Button sendLifeButton;
    public Text sendLifeCountText;

    [Header("Receive Lives")]
    public Transform receiveLivesParent;
    public Button receiveLifeButton;
    public Text receiveLifeCountText;

    [Header("Others")]
    public Transform playerListLayoutGroup;
    public Text messageText;
    public PlayerPhotoLayoutElementViewController playerPhotoPrefab;

    [Inject] ImageDownloader _imageDownloader;
    [Inject] BookKeepingSocialData _bookKeepingSocialData;
    [Inject] UIEvent _uiEvent;
    [Inject] SocialService _socialService;
    [Inject] BookKeepingPlayerData _bookKeepingPlayerData;
    [Inject] BookKeepingRewardData _bookKeepingRewardData;
    [Inject] RewardSpriteData _rewardSpriteData;
    [Inject] LifeSystem _lifeSystem;
    [Inject] GlobalSignal.ClaimLifeSignal _claimLifeSignal;

    List<PlayerPhotoLayoutElementViewController> playerPhotos;
    /// <summary>
    /// The senders in this entry, keyed by the id used both for friendInfos lookups and as the
    /// event recipient.
    /// </summary>
    Dictionary<string, ReceivedFriendEventData> receivedFriendEventDatas;

    public override void Reset(){}

    void OnEnable()
    {
        sendLifeButton.onClick.AddListener(OnSendLifeButtonClicked);
        receiveLifeButton.onClick.AddListener(OnReceiveLifeButtonClicked);
    }

    void OnDisable()
    {
        sendLifeButton.onClick.RemoveAllListeners();
        receiveLifeButton.onClick.RemoveAllListeners();
    }

    public void PopulateData(Dictionary<string, ReceivedFriendEventData> friendsDictionary, string eventType)
    {
        ResetRender();
        receivedFriendEventDatas = friendsDictionary;
        switch (eventType)
        {
            case "life.ask":
                RenderSendLife();
                break;
            case "life.send":
                RenderReceiveLife();
                break;
            default:
                Debug.LogError("EventType in LivesInbox LayoutElement is unknown/not used. EventType: " + eventType);
                break;
        }

        // The message and avatar row are shown even for an unknown event type, whose send and
        // receive sections stay hidden.
        messageText.gameObject.SetActive(true);
        playerListLayoutGroup.gameObject.SetActive(true);

        // Render avatars and DISABLE non-rendered avatars.
        RenderAvatars()
            .Subscribe(res =>
            {
                // Photos beyond the dictionary's size, left from an earlier, larger population,
                // are hidden; this runs only after the avatar observable emits.
                for (int i = friendsDictionary.Count; i < playerPhotos.Count; i++)
                {
                    playerPhotos[i].gameObject.SetActive(false);
                }
            });
    }

    void ResetRender()
    {
        sendLivesParent.gameObject.SetActive(false);
        receiveLivesParent.gameObject.SetActive(false);
        messageText.gameObject.SetActive(false);
        playerListLayoutGroup.gameObject.SetActive(false);
    }

    void RenderSendLife()
    {
        // With no askers the send section stays hidden and the message is left unchanged.
        if (receivedFriendEventDatas.Count == 0) { return; }
        sendLivesParent.gameObject.SetActive(true);
        sendLifeCountText.text = receivedFriendEventDatas.Count.ToString();

        string message = receivedFriendEventDatas.Count > 1 ? LocalizationWrapper.GetTranslation("UI-new/lives_inbox/info/send") : LocalizationWrapper.GetTranslation("UI-new/lives_inbox/info/sendsingle");
        // The template picks the plural or single text by count, and {[NAME]} is filled with the
        // first sender's name only.
        messageText.text = message.Replace("{[NAME]}", receivedFriendEventDatas.FirstOrDefault().Value.senderName);
    }

    void RenderReceiveLife()
    {
        receiveLivesParent.gameObject.SetActive(true);
        receiveLifeCountText.text = receivedFriendEventDatas.Count.ToString();
        string message = receivedFriendEventDatas.Count > 1 ? LocalizationWrapper.GetTranslation("UI-new/lives_inbox/info/accept") : LocalizationWrapper.GetTranslation("UI-new/lives_inbox/info/acceptsingle");
        // Unlike the send mode there is no empty check, so an empty dictionary would make
        // FirstOrDefault return a default pair.
        messageText.text = message.Replace("{[NAME]}", receivedFriendEventDatas.FirstOrDefault().Value.senderName);
    }

    IObservable<Unit> RenderAvatars()
    {
        if (playerPhotos == null)
        {
            playerPhotos = new List<PlayerPhotoLayoutElementViewController>();
        }

        var loadObservables = new List<IObservable<Unit>>();
        int count = 0;
        foreach (KeyValuePair<string, ReceivedFriendEventData> friend in receivedFriendEventDatas)
        {
            PlayerPhotoLayoutElementViewController playerPhoto;
            // Pooled photos are reused by position and re-enabled; new ones are created only when
            // this entry has more senders than earlier populations.
            if (count < playerPhotos.Count)
            {
                playerPhoto = playerPhotos[count];
                playerPhoto.gameObject.SetActive(true);
            }
            else
            {
                playerPhoto = GameObject.Instantiate(playerPhotoPrefab);
                playerPhotos.Add(playerPhoto);
            }
            // Each sender key must be present in friendInfos; the indexer is used, not
            // TryGetValue.
            loadObservables.Add( RenderAvatar(playerPhoto, _bookKeepingSocialData.friendInfos[friend.Key]) );
            Debug.LogFormat("LivesInbox RenderAvatar Count: {0}, Name: {1}", count, friend.Value.senderName);

            count++;
        }

        return Observable.Create<Unit>(observer => 
        {
            // A concurrency limit of 1 loads the avatars one after another; the outer observable
            // emits and completes on the merged stream's first value, and fails if the merge
            // errors.
            Observable.Merge(loadObservables, 1)
                .Subscribe(res=>
                {
                    observer.OnNext( Unit.Default );
                    observer.OnCompleted();
                }, ex => {
                    Debug.LogError("Exception in loading image");
                    observer.OnError(ex);                
                });
            
            return Disposable.Empty;
        });
    }


    IObservable<Unit> RenderAvatar(PlayerPhotoLayoutElementViewController playerPhoto, FriendInfo friendInfo)
    {
        return Observable.Create<Unit>(observer =>
        {
            // Parenting waits for completion, so a photo joins the layout only once its texture
            // load ends.
            _imageDownloader.LoadTextureFromCacheOrDownload(friendInfo.avatarUrl)
                .Subscribe(textureRes =>
                {
                    playerPhoto.PopulateData(textureRes);
                }, ex =>
                {
                    Debug.LogError("Failed to load image for friend: " + friendInfo.displayName);
                    playerPhoto.PopulateData(null);
                    playerPhoto.transform.SetParent(playerListLayoutGroup);
                    playerPhoto.transform.localScale = Vector3.one;

                    observer.OnNext( Unit.Default );
                    observer.OnCompleted();
                }, () =>
                {
                    playerPhoto.transform.SetParent(playerListLayoutGroup);
                    playerPhoto.transform.localScale = Vector3.one;

                    observer.OnNext( Unit.Default );
                    observer.OnCompleted();
                });

            return Disposable.Empty;
        });
    }

    void OnSendLifeButtonClicked()
    {
        // The blocker modal stays up on success; on failure it is closed before the no-connection
        // modal opens.
        _uiEvent.ShowModal(EnumState.Transition_BlockerModal);
        _socialService.SendEvents(receivedFriendEventDatas.Keys.ToList(), "life.send")
            .Subscribe(res=>
            {
                Debug.Log("Respond to friend request for life successful");
                _uiEvent.TriggerChangeActiveState(EnumButtonBehavior.PopState);
                // Hides this entry after the reply succeeds; the local received data is not
                // changed here.
                this.gameObject.SetActive(false);
            }, ex =>
            {
                _uiEvent.CloseModal();
                _uiEvent.TriggerChangeActiveState(EnumButtonBehavior.GoToState, EnumState.Modal, new ModalStruct("notif-no-connection"));
            });
    }

    void OnReceiveLifeButtonClicked()
    {
        // Claiming is refused when lives are full or unlimited.
        if (_bookKeepingPlayerData.IsPlayerLifeMaximum || _bookKeepingPlayerData.IsPlayerLifeUnlimited)
        {
            Debug.LogWarning("Tried to claim life when life is max or unlimited");
            _uiEvent.TriggerChangeActiveState(EnumButtonBehavior.GoToState, EnumState.Modal, new ModalStruct("notif-ads-life-full"));
            return;
        }

        // Lives accepted are limited to the free room, capped at the number received: max 5,
        // current 3 and 4 received gives 2.
        int acceptLivesAmount = _lifeSystem.LifeAmountMax() - (int)_lifeSystem.CurrentLife().Value;
        if ( acceptLivesAmount > receivedFriendEventDatas.Count) { acceptLivesAmount = receivedFriendEventDatas.Count; }

        Debug.LogWarningFormat("Current Life: {0}, receivedLives: {1}, lives taken: {2}",_lifeSystem.CurrentLife().Value, receivedFriendEventDatas.Count, acceptLivesAmount);

        int count = 0;
        foreach (KeyValuePair<string, ReceivedFriendEventData> keypairData in receivedFriendEventDatas)
        {
            // Only the first acceptLivesAmount entries, in dictionary enumeration order, are
            // removed; the rest stay to be claimed later.
            if (count >= acceptLivesAmount) { break; }
            _bookKeepingSocialData.playerSocialData.receivedSendLifeDatas.Remove(keypairData.Key);
            count++;
        }

        _uiEvent.ShowModal(EnumState.Transition_BlockerModal);
        // Local removal happens before the save, so the saved data already lacks the claimed
        // entries.
        _socialService.SavePlayerSocialData()
            .Subscribe(res=>
            {
                _bookKeepingRewardData.SetRewardTitle("UI-new/reward/window/title");
                // Reward data is set before the state change below so the reward screen shows this
                // life count.
                _bookKeepingRewardData.SetRewardViewData( _rewardSpriteData.GetRewardViewData(IAPPrizeType.LIFE, acceptLivesAmount) );

                // Increase life through LifeSystem, and fire Signal.
                _lifeSystem.IncreaseLife(acceptLivesAmount);
                // Any extra senders whose lives were not accepted are not shown in the reward.
                _claimLifeSignal.Fire(acceptLivesAmount);

                this.gameObject.SetActive(false);
                _uiEvent.TriggerChangeActiveState(EnumButtonBehavior.PopState);
                _uiEvent.TriggerChangeActiveState(EnumButtonBehavior.GoToState, EnumState.MainMenu_Reward);
            }, ex =>
            {
                // On failure, every entry from this group is written back by key, which also
                // restores the ones removed above.
                foreach (KeyValuePair<string,ReceivedFriendEventData> keyData in receivedFriendEventDatas)
                {
                    _bookKeepingSocialData.playerSocialData.receivedSendLifeDatas[keyData.Key] = keyData.Value;
                }
                _uiEvent.CloseModal();
                _uiEvent.TriggerChangeActiveState(EnumButtonBehavior.GoToState, EnumState.Modal, new ModalStruct("notif-no-connection"));
            });
    }
}
