// The player's social state for asking and sending lives: friends, what was asked/sent today, and which tab the window shows.
using System.Collections.Generic;
using System.Linq;
using UniRx;

namespace Fentaza.Dreamscapes
{
    public class BookKeepingSocialData
    {
        public enum AskLifeWindowState
        {
            ASK_LIFE,
            SEND_LIFE
        }

        public AskLifeWindowState currentAskLifeWindowState = AskLifeWindowState.ASK_LIFE;
        public Dictionary<string, FriendInfo> friendInfos = new Dictionary<string, FriendInfo>();
        public PlayerSocialData playerSocialData = new PlayerSocialData();
        public bool hasFetchedSocialData;
        public ReactiveProperty<bool> isReceivingNewRequest = new ReactiveProperty<bool>(false);

        // A life can be asked while some friend has not been asked yet today.
        public bool CanAskLife()
        {
            return friendInfos.Keys.Any(id => !playerSocialData.askedLifeFriendList.Contains(id));
        }

        // A life can be sent while some friend has not been sent one yet today.
        public bool CanSendLife()
        {
            return friendInfos.Keys.Any(id => !playerSocialData.sentLifeFriendList.Contains(id));
        }
    }
}
