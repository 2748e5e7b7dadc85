// Friends, life requests and the leaderboard, without a social server: no friends or requests arrive; sent lives are recorded locally.
using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using Zenject;

namespace Fentaza.Dreamscapes
{
    public class SocialService
    {
        [Inject] private BookKeepingSocialData bookKeepingSocialData;

        public IObservable<Unit> FetchFriendData()
        {
            return Observable.Return(Unit.Default);
        }

        public IObservable<Unit> FetchPlayerSocialData()
        {
            bookKeepingSocialData.hasFetchedSocialData = true;
            return Observable.Return(Unit.Default);
        }

        public IObservable<Unit> FetchFriendScores()
        {
            return Observable.Return(Unit.Default);
        }

        public IObservable<Unit> FetchNewRequests()
        {
            return Observable.Return(Unit.Default);
        }

        // Friends can be asked/sent a life once a day: a new day clears the lists.
        public IObservable<Unit> RefreshSendEventListsIfDayChanged()
        {
            var data = bookKeepingSocialData.playerSocialData;
            if (data.lastAskLifeTime.Date != DateTime.Now.Date)
                data.askedLifeFriendList.Clear();
            if (data.lastSendLifeTime.Date != DateTime.Now.Date)
                data.sentLifeFriendList.Clear();
            return Observable.Return(Unit.Default);
        }

        /// <summary>Records a "life.ask" or "life.send" event to each friend.</summary>
        public IObservable<Unit> SendEvents(List<string> friendIds, string eventType)
        {
            if (eventType == "life.ask")
                bookKeepingSocialData.playerSocialData.lastAskLifeTime = DateTime.Now;
            else if (eventType == "life.send")
                bookKeepingSocialData.playerSocialData.lastSendLifeTime = DateTime.Now;
            for (int i = 0; i < friendIds.Count; i++)
            {
                if (eventType == "life.ask")
                {
                    if (!bookKeepingSocialData.playerSocialData.askedLifeFriendList.Contains(friendIds[i]))
                    {
                        bookKeepingSocialData.playerSocialData.askedLifeFriendList.Add(friendIds[i]);
                    }
                }
                else if (eventType == "life.send")
                {
                    if (!bookKeepingSocialData.playerSocialData.sentLifeFriendList.Contains(friendIds[i]))
                    {
                        bookKeepingSocialData.playerSocialData.sentLifeFriendList.Add(friendIds[i]);
                    }
                }
            }
            return Observable.Return(Unit.Default);
        }

        public IObservable<Unit> SavePlayerSocialData()
        {
            return Observable.Return(Unit.Default);
        }

        /// <summary>Saves the player's last cleared level as their leaderboard score.</summary>
        public IObservable<Unit> SaveScore(int level)
        {
            if (level > PlayerPrefs.GetInt("social_best_level", 0))
            {
                PlayerPrefs.SetInt("social_best_level", level);
            }
            return Observable.Return(Unit.Default);
        }
    }
}
