/*
 * Serializable data for the social features. FriendInfo holds a friend's profile and last cleared
 * level. PlayerSocialData holds the player's life-request state: when a life was last asked for
 * and sent, received requests keyed by string, and the friends already asked or sent a life.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Fentaza.Dreamscapes
{
    [Serializable]
    public class FriendInfo
    {
        public string firstName;
        public string displayName;
        public string avatarUrl;
        public Texture2D avatarTexture;

        /// <summary>
        /// Starts at 1 unless something else sets it.
        /// </summary>
        public long lastClearedLevel = 1;
    }

    [Serializable]
    public class PlayerSocialData
    {
        public PlayerSocialData()
        {
            receivedAskLifeDatas = new Dictionary<string, ReceivedFriendEventData>();
            receivedSendLifeDatas = new Dictionary<string, ReceivedFriendEventData>();
            
            askedLifeFriendList = new List<string>();
            sentLifeFriendList = new List<string>();
        }

        public DateTime lastAskLifeTime;
        public DateTime lastSendLifeTime;

        public Dictionary<string, ReceivedFriendEventData> receivedAskLifeDatas;
        public Dictionary<string, ReceivedFriendEventData> receivedSendLifeDatas;

        public List<string> askedLifeFriendList;
        public List<string> sentLifeFriendList;

        /// <summary>
        /// True when either received-request dictionary holds an entry; a null dictionary counts as
        /// empty.
        /// </summary>
        public bool ShouldShowInboxWidgetIndicator()
        {
            if (receivedAskLifeDatas != null && receivedAskLifeDatas.Count > 0)
                return true;
            
            if (receivedSendLifeDatas != null && receivedSendLifeDatas.Count > 0)
                return true;

            return false;
        }

        /// <summary>
        /// Serialized data can leave these fields null; this restores empty collections without
        /// touching ones that already exist, so call it before using them.
        /// </summary>
        public void InitializeListsIfNull()
        {
            if (receivedAskLifeDatas == null)
                receivedAskLifeDatas = new Dictionary<string, ReceivedFriendEventData>();

            if (receivedSendLifeDatas == null)
                receivedSendLifeDatas = new Dictionary<string, ReceivedFriendEventData>();

            if (askedLifeFriendList == null)
                askedLifeFriendList = new List<string>();
            
            if (sentLifeFriendList == null)
                sentLifeFriendList = new List<string>();
        }
    }
}

public class ReceivedFriendEventData
{
    public string senderName;
    public string lastSendTimestamp;
}
