using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using Zenject;

namespace Fentaza.Dreamscapes
{
    /// <summary>
    /// Friends, life requests and the level leaderboard. There is no social server here: the player has no friends,
    /// no requests arrive, and what the player sends is only recorded locally (once per friend per day).
    /// </summary>
    public class SocialService
    {
        private const string LastEventDayKey = "social_last_event_day";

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

        /// <summary>Friends can be asked/sent a life once a day: a new day clears the lists.</summary>
        public IObservable<Unit> RefreshSendEventListsIfDayChanged()
        {
            string today = DateTime.Now.ToString("yyyy-MM-dd");
            if (PlayerPrefs.GetString(LastEventDayKey, string.Empty) != today)
            {
                bookKeepingSocialData.playerSocialData.askedLifeFriendList.Clear();
                bookKeepingSocialData.playerSocialData.sentLifeFriendList.Clear();
                PlayerPrefs.SetString(LastEventDayKey, today);
            }
            return Observable.Return(Unit.Default);
        }

        /// <summary>Records a "life.ask" or "life.send" event to each friend.</summary>
        public IObservable<Unit> SendEvents(List<string> friendIds, string eventType)
        {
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
