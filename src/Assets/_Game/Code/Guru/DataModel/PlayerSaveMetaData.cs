/*
 * Holds save-file metadata: the last update time as a formatted string, the app version and
 * whether the player has ever rated the app. Each is kept in an obscured property object marked
 * for data-contract serialization.
 */
#region

using System;
using System.Runtime.Serialization;
using CodeStage.AntiCheat.ObscuredTypes;

#endregion

namespace Fentaza.Dreamscapes {
    [Serializable]
    [DataContract]
    public class PlayerSaveMetaData {
        public const string PLAYER_META_DATA_LAST_UPDATE_TIME_KEY = "DataLastUpdateTime";
        public const string PLAYER_META_DATA_APP_VERSION_KEY = "AppVersion";
        public const string PLAYER_META_DATA_EVER_RATE_US_KEY = "EverRateUs";

        public PlayerSaveMetaData() {
            // The timestamp starts as the current UTC time in LAST_UPDATE_TIME_FORMAT: date,
            // 24-hour time, the quoted literal GMT, then the zzz offset as sign, hours and
            // minutes.
            lastUpdateTime = new ObscuredStringReactiveProperty(DateTime.UtcNow.ToString(LAST_UPDATE_TIME_FORMAT));
            appVersion = new ObscuredStringReactiveProperty("0.0");
            everRateus = new ObscuredBoolReactiveProperty(false);
        }

        public const string LAST_UPDATE_TIME_FORMAT = "yyyy-MM-dd HH:mm:ss \"GMT\"zzz";
        public const string LOCAL_NOTIFICATION_KEY = "LocalNotification";

        [DataMember] public ObscuredStringReactiveProperty lastUpdateTime;
        [DataMember] public ObscuredStringReactiveProperty appVersion;
        [DataMember] public ObscuredBoolReactiveProperty everRateus;
    }
}
