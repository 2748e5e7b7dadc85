// Friends and life requests through the CotC back end: the Facebook friends who are gamers too, the player's social data
// kept in the gamer's storage, and "life.ask" / "life.send" events between gamers, received by the gamer's event loop.
using System;
using System.Collections.Generic;
using System.Linq;
using CotcSdk;
using Fentaza.Auth;
using Fentaza.Auth.Cotc;
using Fentaza.Facebook;
using Newtonsoft.Json;
using UniRx;
using UnityEngine;
using Zenject;

namespace Fentaza.Dreamscapes
{
    /// <summary>
    /// Initialize hooks the login event. Each login builds a new event loop and resets the injected
    /// bookkeeping, which the UI reads. Every fetch or send goes through LoggedInGamer, so it
    /// errors with "Not logged in" until a gamer is set.
    /// </summary>
    public class SocialService : IInitializable, IDisposable
    {
        /// <summary>
        /// This is the gamer-storage key whose value is the whole PlayerSocialData as JSON.
        /// FetchPlayerSocialData reads it and SavePlayerSocialData overwrites it.
        /// </summary>
        private const string SocialDataKey = "PlayerSocialData";
        /// <summary>
        /// One leaderboard name serves both SaveScore, which posts the level, and
        /// FetchFriendScores, which reads the friends' best levels.
        /// </summary>
        private const string LevelBoard = "level";

        [Inject] private BookKeepingSocialData bookKeepingSocialData;
        [Inject] private GlobalSignal.SendSocialEventSignal sendSocialEventSignal;
        [Inject] private GlobalSignal.ReceiveSocialEventSignal receiveSocialEventSignal;

        private Gamer gamer;
        private DomainEventLoop eventLoop;

        public void Initialize()
        {
            CotcService.OnLoggedIn += HandleLoggedIn;
        }

        public void Dispose()
        {
            CotcService.OnLoggedIn -= HandleLoggedIn;
            if (eventLoop != null) eventLoop.Stop();
        }

        // Another gamer: their friends, social data and events.
        private void HandleLoggedIn(Gamer loggedIn, bool isResumeSession)
        {
            // The previous gamer's loop is stopped before it is replaced, so its events no longer
            // reach the bookkeeping of the new login.
            if (eventLoop != null) eventLoop.Stop();
            gamer = loggedIn;
            // The loop is created but not started here. FetchPlayerSocialData starts it once the
            // saved data is loaded, so received events merge into the loaded lists instead of
            // being replaced by that load.
            eventLoop = new DomainEventLoop(gamer);
            eventLoop.ReceivedEvent += HandleReceivedEvent;
            // Everything of the previous account is dropped. With hasFetchedSocialData false,
            // FetchNewRequests won't start the loop before the data is loaded again.
            bookKeepingSocialData.friendInfos.Clear();
            bookKeepingSocialData.playerSocialData = new PlayerSocialData();
            bookKeepingSocialData.hasFetchedSocialData = false;
        }

        private IObservable<Gamer> LoggedInGamer()
        {
            // The gamer field is read when this method is called, not when the stream is
            // subscribed.
            return gamer != null ? Observable.Return(gamer) : Observable.Throw<Gamer>(new Exception("Not logged in"));
        }

        // The player's Facebook friends who play too, by gamer id.
        public IObservable<Unit> FetchFriendData()
        {
            // Without Facebook login the friend list is emptied and the stream completes at once,
            // with no network call.
            if (!TTAuth.Instance.IsFacebookLoggedIn)
            {
                bookKeepingSocialData.friendInfos.Clear();
                return Observable.ReturnUnit();
            }
            // This dictionary is handed to the Facebook fetch and read below by Facebook id. A
            // friend with no entry gets a null avatarUrl from TryGetValue.
            var avatarUrls = new Dictionary<string, string>();
            return LoggedInGamer().SelectMany(g => FacebookService.FetchFacebookFriendsWithPagination(avatarUrls).ToObservable()
                .SelectMany(friends => g.Community.ListNetworkFriends(LoginNetwork.Facebook, friends).ToObservable()
                    .Select(gamerIds =>
                    {
                        // The clear runs only after both calls succeeded, so a failed fetch leaves
                        // the earlier friend list in place.
                        bookKeepingSocialData.friendInfos.Clear();
                        // Only friends that CotC mapped to a gamer id are kept. The dictionary is
                        // keyed by that gamer id, which is what event senders and leaderboard
                        // entries carry.
                        foreach (var friend in friends.Where(f => gamerIds.ContainsKey(f.Id)))
                        {
                            string avatarUrl;
                            avatarUrls.TryGetValue(friend.Id, out avatarUrl);
                            bookKeepingSocialData.friendInfos[gamerIds[friend.Id]] = new FriendInfo
                            {
                                firstName = friend.FirstName ?? friend.Name,
                                displayName = friend.Name,
                                avatarUrl = avatarUrl,
                            };
                        }
                        return Unit.Default;
                    })));
        }

        // Loads the player's social data from the gamer's storage, then takes the events sent to the gamer.
        public IObservable<Unit> FetchPlayerSocialData()
        {
            return LoggedInGamer().SelectMany(g => g.GamerVfs.GetValue(SocialDataKey).ToObservable()
                .Select(value => JsonConvert.DeserializeObject<PlayerSocialData>(value.AsString()))
                .Catch((CotcException ex) => ex.ErrorInformation == "KeyNotFound" ? Observable.Return(new PlayerSocialData()) : Observable.Throw<PlayerSocialData>(ex))
                .Select(data =>
                {
                    // Lists absent from the stored JSON would be null, and the event handlers and
                    // UI add to them directly.
                    data.InitializeListsIfNull();
                    bookKeepingSocialData.playerSocialData = data;
                    bookKeepingSocialData.hasFetchedSocialData = true;
                    // The loop starts only after the loaded data is in place.
                    eventLoop.Start();
                    return Unit.Default;
                }));
        }

        // The friends' last cleared levels, from the level leaderboard.
        public IObservable<Unit> FetchFriendScores()
        {
            // Scores are keyed by gamer id. A friend with no score keeps the lastClearedLevel they
            // already had.
            return LoggedInGamer().SelectMany(g => g.Scores.BestHighScores(LevelBoard).ToObservable()).Select(levels =>
            {
                long level;
                foreach (var friend in bookKeepingSocialData.friendInfos)
                    if (levels.TryGetValue(friend.Key, out level))
                        friend.Value.lastClearedLevel = level;
                return Unit.Default;
            });
        }

        // Takes the events sent to the gamer since the social data was loaded.
        public IObservable<Unit> FetchNewRequests()
        {
            // This only (re)starts polling and completes at once. New requests arrive later
            // through HandleReceivedEvent.
            if (bookKeepingSocialData.hasFetchedSocialData && eventLoop != null)
                eventLoop.Start();
            return Observable.ReturnUnit();
        }

        private void HandleReceivedEvent(DomainEventLoop loop, EventLoopArgs args)
        {
            string eventType = args.Message["type"];
            string senderId = args.Message["from"];
            // Only "life.ask" and "life.send" are recognised. Any other type, or a message with no
            // sender, is logged and dropped.
            var received = eventType == "life.ask" ? bookKeepingSocialData.playerSocialData.receivedAskLifeDatas
                : eventType == "life.send" ? bookKeepingSocialData.playerSocialData.receivedSendLifeDatas : null;
            if (received == null || senderId == null)
            {
                Debug.LogWarning("[SocialService] Unknown event: " + args.Message);
                return;
            }
            FriendInfo sender;
            // Entries are keyed by sender, so a second request from the same gamer replaces the
            // first with the newer time. A sender who isn't a known friend is named by gamer id.
            received[senderId] = new ReceivedFriendEventData
            {
                senderName = bookKeepingSocialData.friendInfos.TryGetValue(senderId, out sender) ? sender.firstName : senderId,
                lastSendTimestamp = args.Message["time"],
            };
            bookKeepingSocialData.isReceivingNewRequest.Value = true;
            // The save stream does nothing until subscribed, because the storage write is inside
            // SelectMany. That is why Subscribe is called here.
            SavePlayerSocialData().Subscribe();
            receiveSocialEventSignal.Fire(SocialEventTypeOf(eventType), 1);
        }

        private static AnalyticsConst.SocialEventType SocialEventTypeOf(string eventType)
        {
            // Every type other than "life.ask" maps to SEND_LIFE.
            return eventType == "life.ask" ? AnalyticsConst.SocialEventType.ASK_LIFE : AnalyticsConst.SocialEventType.SEND_LIFE;
        }

        // Friends can be asked/sent a life once a day: a new day clears the lists.
        public IObservable<Unit> RefreshSendEventListsIfDayChanged()
        {
            var data = bookKeepingSocialData.playerSocialData;
            // Local calendar dates are compared. Asked at 23:50 and checked at 00:05 the next day,
            // the dates differ and the list is cleared. An ask made earlier today keeps the friend
            // excluded.
            if (data.lastAskLifeTime.Date != DateTime.Now.Date)
                data.askedLifeFriendList.Clear();
            if (data.lastSendLifeTime.Date != DateTime.Now.Date)
                data.sentLifeFriendList.Clear();
            return Observable.Return(Unit.Default);
        }

        /// <summary>Sends a "life.ask" or "life.send" event to each friend; a life sent answers that friend's ask.</summary>
        public IObservable<Unit> SendEvents(List<string> friendIds, string eventType)
        {
            // One message is built for all friends. Its time is UTC in round-trip format, while
            // lastAskLifeTime and lastSendLifeTime below use local time.
            var message = Bundle.CreateObject();
            message["type"] = eventType;
            message["time"] = DateTime.UtcNow.ToString("o");
            return LoggedInGamer()
                .SelectMany(g => friendIds.ToObservable().SelectMany(id => g.Community.SendEvent(id, message).ToObservable()).AsUnitObservable().LastOrDefault())
                .SelectMany(_ =>
                {
                    var data = bookKeepingSocialData.playerSocialData;
                    // Any eventType other than "life.ask" is recorded as a life sent.
                    var sentList = eventType == "life.ask" ? data.askedLifeFriendList : data.sentLifeFriendList;
                    if (eventType == "life.ask")
                        data.lastAskLifeTime = DateTime.Now;
                    else
                        data.lastSendLifeTime = DateTime.Now;
                    foreach (var id in friendIds)
                    {
                        if (!sentList.Contains(id))
                            sentList.Add(id);
                        // Sending a life to a friend removes that friend's pending ask from the
                        // received list.
                        if (eventType == "life.send")
                            data.receivedAskLifeDatas.Remove(id);
                    }
                    sendSocialEventSignal.Fire(SocialEventTypeOf(eventType), friendIds.Count);
                    return SavePlayerSocialData();
                });
        }

        public IObservable<Unit> SavePlayerSocialData()
        {
            // The whole social data is written as one value, replacing the stored one.
            return LoggedInGamer().SelectMany(g => g.GamerVfs.SetValue(SocialDataKey, JsonConvert.SerializeObject(bookKeepingSocialData.playerSocialData)).ToObservable())
                .AsUnitObservable();
        }

        /// <summary>Posts the player's last cleared level to the level leaderboard (when logged in).</summary>
        public IObservable<Unit> SaveScore(int level)
        {
            // Unlike the other calls, this completes quietly instead of erroring when no gamer is
            // logged in.
            return gamer == null ? Observable.ReturnUnit() : gamer.Scores.Post(level, LevelBoard).ToObservable().AsUnitObservable();
        }
    }
}
