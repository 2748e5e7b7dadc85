/*
 * Persists every section of the player's profile through ES2, key by key, and restores it into the
 * game's data mutators. Every write goes through PlayerDataSaveQueueManager into an encrypted JSON
 * file store. A load looks in that store first, then in an older encrypted PlayerPrefs store whose
 * entries are copied forward, and otherwise saves and returns a default. The profile can be
 * restored three ways: all at once in Initialize, as a sequential reactive stream with per-key
 * retries and corruption recovery, or from a PlayerData object that can also round-trip through
 * JSON. Each paired Save method maps to one fixed storage key that the loaders read too.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using CodeStage.AntiCheat.ObscuredTypes;
using Newtonsoft.Json;
using UniRx;
using UnityEngine;
using Zenject;
using Object = UnityEngine.Object;

namespace Fentaza.Dreamscapes
{
    /// <summary>
    /// Bound as a Zenject IInitializable, so Initialize runs once the container has filled every
    /// injected field below. Nothing here guards against being used before that point.
    /// </summary>
    public class PlayerDataManager : IInitializable
    {
        /// <summary>
        /// Supplies the configured initial coin and maximum life, which become the stored values
        /// when those keys are absent in both stores.
        /// </summary>
        [Inject]
        private GameConfigGetter gameConfigGetter;
        /// <summary>
        /// Every write is handed to this queue as a key plus an action, with a force flag. The
        /// actual ES2.Save runs only when the queue invokes the action, so a Save call may return
        /// before anything reaches storage.
        /// </summary>
        [Inject]
        private PlayerDataSaveQueueManager playerDataSaveQueueManager;

        /// <summary>
        /// The live data objects. Parameterless Save methods read their current values from these,
        /// and LoadLocalPlayerDataObject packs these same references into a PlayerData for export.
        /// </summary>
        [Inject]
        private PlayerStateData playerStateData;
        [Inject]
        private PlayerBoosterData playerBoosterData;
        [Inject]
        private PlayerQuestData playerQuestData;
        [Inject]
        private PlayerDecorationData playerDecorationData;
        [Inject]
        private PlayerTutorialData playerTutorialData;
        [Inject]
        private PlayerAudioSettingData playerAudioSettingData;
        [Inject]
        private PlayerAnalyticsData playerAnalyticsData;
        [Inject]
        private PlayerIAPData playerIAPData;
        [Inject]
        private PlayerSaveMetaData playerSaveMetaData;
        [Inject]
        private PlayerPeriodicChallengeDataContainer playerPeriodicChallengeDataContainer;

        /// <summary>
        /// Mutators are the only route used here to push loaded values back into the live data.
        /// Every loader in this class ends in one of their setters.
        /// </summary>
        [Inject]
        private PlayerStateDataMutator playerStateDataMutator;
        [Inject]
        private PlayerBoosterDataMutator playerBoosterDataMutator;
        [Inject]
        private PlayerQuestDataMutator playerQuestDataMutator;
        [Inject]
        private PlayerDecorationDataMutator playerDecorationDataMutator;
        [Inject]
        private PlayerTutorialDataMutator playerTutorialDataMutator;
        [Inject]
        private PlayerAudioSettingDataMutator playerAudioSettingDataMutator;
        [Inject]
        private PlayerAnalyticsDataMutator playerAnalyticsDataMutator;
        [Inject]
        private PlayerIAPDataMutator playerIAPDataMutator;
        [Inject]
        private PlayerSaveMetaDataMutator playerSaveMetaDataMutator;
        [Inject]
        private PlayerPeriodicChallengeDataMutator playerPeriodicChallengeDataMutator;
        
        /// <summary>
        /// Receives the true or false result of the synchronous load run in Initialize. Failures
        /// are not thrown at start-up, so other code has to read this flag to know whether the
        /// profile loaded.
        /// </summary>
        [Inject]
        private BookKeepingLoadData bookKeepingLoadData;

        /// <summary>
        /// Both settings objects are created lazily on first access and then reused for every ES2
        /// call made with them.
        /// </summary>
        private ES2Settings _legacySettings;
        private ES2Settings _newSettings;
        
        /// <summary>
        /// Older store: Rijndael-encrypted entries kept in PlayerPrefs. It is only read, and only
        /// when a key is missing from the new store. The loaders then copy the value forward into
        /// the file store.
        /// </summary>
        private ES2Settings LegacySettings
        {
            get
            {
                if (_legacySettings == null)
                {
                    _legacySettings = new ES2Settings();
                    _legacySettings.encrypt = true;
                    _legacySettings.encryptionType = ES2Settings.EncryptionType.Rijndael;
                    _legacySettings.saveLocation = ES2Settings.SaveLocation.PlayerPrefs;
                }
                return _legacySettings;
            }
        }

        /// <summary>
        /// Current store: Rijndael-encrypted JSON in a file. All saves and deletes use these
        /// settings, and every load checks here first.
        /// </summary>
        private ES2Settings NewSettings
        {
            get
            {
                if (_newSettings == null)
                {
                    _newSettings = new ES2Settings();
                    _newSettings.encrypt = true;
                    _newSettings.format = ES2Settings.Format.JSON;
                    _newSettings.encryptionType = ES2Settings.EncryptionType.Rijndael;
                    _newSettings.saveLocation = ES2Settings.SaveLocation.File;
                }
                return _newSettings;
            }
        }

        private JsonSerializerSettings _jsonSerializerSetting;
        /// <summary>
        /// Shared by JSON export and import. TypeNameHandling.Auto makes Json.NET write and honour
        /// a $type entry wherever a value's runtime type differs from its declared type.
        /// ObscuredValueConverter converts the anti-cheat obscured types both ways.
        /// </summary>
        public JsonSerializerSettings JsonSerializerSetting
        {
            get
            {
                if (_jsonSerializerSetting == null)
                {
                    _jsonSerializerSetting = new JsonSerializerSettings()
                    {
                        TypeNameHandling = TypeNameHandling.Auto,
                    };
                    _jsonSerializerSetting.Converters.Add(new ObscuredValueConverter());
                }
                return _jsonSerializerSetting;
            }
        }

        /// <summary>
        /// Names of the private typed save methods that SaveGenericGameData locates by reflection.
        /// Renaming one of those methods without updating its string here makes the generic path
        /// log an error instead of saving.
        /// </summary>
        private const string METHOD_NAME_SAVE_LIST = "SaveListGameData";
        private const string METHOD_NAME_SAVE_HASHSET = "SaveHashSetGameData";
        private const string METHOD_NAME_SAVE_DICTIONARY = "SaveDictionaryGameData";

        /// <summary>
        /// A PlayerDataManager resolved from the container. The load stream's corruption branch
        /// deletes the bad key and rewrites the default through this reference.
        /// </summary>
        [Inject]
        private PlayerDataManager playerDataManager;
        /// <summary>
        /// Signals fired per key by LoadPlayerDataStream: progress at the start of each attempt,
        /// corrupt when stored data cannot be read, fail on the last allowed failure, and finish
        /// when that key's stream ends either way.
        /// </summary>
        [Inject]
        private GlobalSignal.SaveLoadFailSignal saveLoadFailSignal;
        [Inject]
        private GlobalSignal.SaveLoadProgressSignal saveLoadProgressSignal;
        [Inject]
        private GlobalSignal.SaveLoadFinishSignal saveLoadFinishSignal;
        [Inject]
        private GlobalSignal.SaveDataCorruptSignal saveDataCorruptSignal;

        /// <summary>
        /// Runs the full synchronous load once at container start-up. Its boolean result is stored
        /// rather than raised, so a failed load does not stop the container from starting.
        /// </summary>
        public void Initialize()
        {
            bookKeepingLoadData.playerDataLoadedProperly = LoadLocalPlayerData();
        }

        /// <summary>
        /// Saves a value whose static type is only known as T. For a List, HashSet or Dictionary it
        /// picks the matching typed save by generic definition and invokes it by reflection with
        /// the same type arguments. For example, Dictionary&lt;string,int&gt; becomes
        /// SaveDictionaryGameData&lt;string,int&gt;. Any non-generic T is written straight to the
        /// new store. The type inspection happens inside the queued action, so nothing is examined
        /// until the queue runs it.
        /// </summary>
        private void SaveGenericGameData<T>(string key, T obj, bool force = false)
        {
            playerDataSaveQueueManager.CallSaveAction(key, () =>
                {
                    var type = typeof(T);
                    if (type.IsGenericType)
                    {
                        var genericType = type.GetGenericTypeDefinition();
                        var genericTypeArgs = type.GetGenericArguments();

                        var methodName = string.Empty;
                        if (genericType == typeof(List<>))
                        {
                            methodName = METHOD_NAME_SAVE_LIST;
                        }
                        else if (genericType == typeof(HashSet<>))
                        {
                            methodName = METHOD_NAME_SAVE_HASHSET;
                        }
                        else if (genericType == typeof(Dictionary<,>))
                        {
                            methodName = METHOD_NAME_SAVE_DICTIONARY;
                        }

                        // Generic types other than these three leave methodName empty, so the
                        // action ends without writing anything for them.
                        if (!string.IsNullOrEmpty(methodName))
                        {
                            // Lookup is by exact name among non-public instance methods. This is
                            // why the three typed save methods must stay private, non-static and
                            // uniquely named, since Find returns the first match.
                            var genericMethod = GetType().GetMethods(BindingFlags.Instance | BindingFlags.NonPublic).ToList().Find(x => x.Name.Equals(methodName));
                            if (genericMethod != null)
                            {
                                // MakeGenericMethod needs the argument count to match the target.
                                // A List or HashSet supplies one type argument and a Dictionary
                                // supplies two, matching SaveListGameData<T>,
                                // SaveHashSetGameData<T> and SaveDictionaryGameData<T, U>.
                                var method = genericMethod.MakeGenericMethod(genericTypeArgs);
                                // The typed method queues its own write under the same key and
                                // force flag. The stored value therefore changes only when that
                                // second queued action runs.
                                method.Invoke(this, new object[] {key, obj, force});
                            }
                            else
                            {
                                Debug.LogError("[SOLLERIO:PlayerDataManager] - METHOD " + methodName + " NOT FOUND");
                            }
                        }
                    }
                    else
                    {
                        // Non-generic types, including arrays and plain object types, go directly
                        // to ES2 with the file-store settings.
                        ES2.Save(obj, key, NewSettings);
                    }
                },
                force);
        }
        
        /// <summary>
        /// Plain write path for scalar values and DateTime. The value is captured in the closure
        /// and written when the queue runs the action.
        /// </summary>
        private void SaveGameData<T>(string key, T obj, bool force = false)
        {
            playerDataSaveQueueManager.CallSaveAction(key, () => { ES2.Save(obj, key, NewSettings); }, force);
        }
        
        /// <summary>
        /// The collection overloads differ from SaveGameData only by signature. That lets
        /// SaveGenericGameData find them by name and close them over the collection's type
        /// arguments, and lets ES2 pick its list writer.
        /// </summary>
        private void SaveListGameData<T>(string key, List<T> obj, bool force = false)
        {
            playerDataSaveQueueManager.CallSaveAction(key, () => { ES2.Save(obj, key, NewSettings); }, force);
        }

        private void SaveHashSetGameData<T>(string key, HashSet<T> obj, bool force = false)
        {
            playerDataSaveQueueManager.CallSaveAction(key, () => { ES2.Save(obj, key, NewSettings); }, force);
        }
        
        private void SaveDictionaryGameData<T, U>(string key, Dictionary<T, U> obj, bool force = false)
        {
            playerDataSaveQueueManager.CallSaveAction(key, () => { ES2.Save(obj, key, NewSettings); }, force);
        }

        /// <summary>
        /// Raw read with the given settings. ES2 exceptions such as truncated or invalid data
        /// propagate unchanged, and LoadPlayerDataStream relies on their exact types to detect
        /// corruption.
        /// </summary>
        private T LoadGameData<T>(string key, ES2Settings settings)
        {
            T result = default(T);
            result = ES2.Load<T>(key, settings);
            return result;
        }

        /// <summary>
        /// Three-way lookup: new store, then legacy store, then default. A legacy hit is re-saved
        /// into the new store so the next load finds it there. A miss in both also saves the
        /// default, so reading a key always leaves it stored. For example, on a fresh install
        /// LoadGameData("GameLevel", 1) finds neither entry, queues a write of 1 and returns 1.
        /// </summary>
        private T LoadGameData<T>(string key, T defaultValue)
        {
            if (ES2.Exists(key, NewSettings))
            {
                return LoadGameData<T>(key, NewSettings);
            }
            if (ES2.Exists(key, LegacySettings))
            {
                var legacyVal = LoadGameData<T>(key, LegacySettings);
                // The migration write is only queued, so the legacy value is returned at once,
                // possibly before the new store holds it.
                SaveGameData(key, legacyVal);
                return legacyVal;
            }
            SaveGameData(key, defaultValue);
            return defaultValue;
        }
        
        /// <summary>
        /// Same new-store, legacy, default order as LoadGameData, using ES2's list reader. A null
        /// default becomes a new empty list, so the fallback branch never returns null.
        /// </summary>
        private List<T> LoadListGameData<T>(string key, List<T> defaultVal = null)
        {
            if (ES2.Exists(key, NewSettings))
            {
                return ES2.LoadList<T>(key, NewSettings);
            }
            if (ES2.Exists(key, LegacySettings))
            {
                var legacyVal = ES2.LoadList<T>( key, LegacySettings);
                SaveListGameData(key, legacyVal);
                return legacyVal;
            }

            var val = new List<T>();
            if (defaultVal != null)
            {
                // The caller's default instance itself is both saved and returned; it is not
                // copied.
                val = defaultVal;
            }
            SaveListGameData(key, val);
            return val;
        }
        
        /// <summary>
        /// HashSet version of the same lookup, migration and default-writing sequence.
        /// </summary>
        private HashSet<T> LoadHashSetGameData<T>(string key, HashSet<T> defaultVal = null)
        {
            if (ES2.Exists(key, NewSettings))
            {
                return ES2.LoadHashSet<T>(key, NewSettings);
            }
            if (ES2.Exists(key, LegacySettings))
            {
                var legacyVal = ES2.LoadHashSet<T>(key, LegacySettings);
                SaveHashSetGameData(key, legacyVal);
                return legacyVal;
            }
            var val = new HashSet<T>();
            if (defaultVal != null)
            {
                val = defaultVal;
            }
            SaveHashSetGameData(key, val);
            return val;
        }
        
        /// <summary>
        /// Dictionary version. LoadLocalPlayerData calls it without a default, so a key missing
        /// from both stores produces, saves and returns an empty dictionary.
        /// </summary>
        private Dictionary<T, U> LoadDictionaryGameData<T, U>(string key, Dictionary<T, U> defaultVal = null)
        {
            if (ES2.Exists(key, NewSettings))
            {
                return ES2.LoadDictionary<T, U>(key, NewSettings);
            }
            if (ES2.Exists(key, LegacySettings))
            {
                var legacyVal = ES2.LoadDictionary<T, U>(key, LegacySettings);
                SaveDictionaryGameData(key, legacyVal);
                return legacyVal;
            }
            var val = new Dictionary<T, U>();
            if (defaultVal != null)
            {
                val = defaultVal;
            }
            SaveDictionaryGameData(key, val);
            return val;
        }

        /// <summary>
        /// Removes the key from the new store only. A copy in the legacy PlayerPrefs store stays in
        /// place, and a later load would find and migrate that copy again.
        /// </summary>
        public void DeleteGameData(string key)
        {
            if (ES2.Exists(key, NewSettings))
            {
                ES2.Delete(key, NewSettings);
            }
        }
        
        /// <summary>
        /// Writes every section from the live data objects. Metadata goes through
        /// RefreshAndSavePlayerMetaData, so the mutator refreshes it right before the stored copy
        /// is written.
        /// </summary>
        public void SavePlayerData()
        {
            SavePlayerStateData();
            SavePlayerBoosterData();
            SavePlayerQuestData();
            SavePlayerDecorationData();
            SavePlayerTutorialData();
            SavePlayerAudioData();
            SavePlayerAnalyticsData();
            SavePlayerIAPData();
            RefreshAndSavePlayerMetaData();
            SavePlayerPeriodicChallengeData();
        }

        /// <summary>
        /// Writes each section from the given snapshot, then applies the same snapshot to the live
        /// data. An exception in any section skips the sections after it but is only logged. The
        /// live data is overwritten from the object afterwards either way.
        /// </summary>
        public void SavePlayerDataFromObject(PlayerData playerData)
        {
            try
            {
                SavePlayerStateDataFromObject(playerData);
                SavePlayerBoosterDataFromObject(playerData);
                SavePlayerQuestDataFromObject(playerData);
                SavePlayerDecorationDataFromObject(playerData);
                SavePlayerTutorialDataFromObject(playerData); 
                SavePlayerAudioDataFromObject(playerData);
                SavePlayerAnalyticsDataFromObject(playerData);
                SavePlayerIAPDataFromObject(playerData);
                SavePlayerSaveMetaDataFromObject(playerData);
                SavePlayerPeriodicChallengeDataFromObject(playerData);
            }
            catch (Exception ex)
            {
                Debug.LogException(ex);
            }
            LoadLocalPlayerDataFromObject(playerData);
        }
        
        /// <summary>
        /// Synchronous load of the whole profile in a fixed section order: state, boosters, quests,
        /// decorations, tutorials, audio, analytics, IAP, metadata, periodic challenges. Each key
        /// goes through the store, legacy, default lookup, so a first run also writes every
        /// default. The first exception abandons the remaining keys and returns false. Setters
        /// already called keep their new values.
        /// </summary>
        public bool LoadLocalPlayerData()
        {
            bool result = false;
            try
            {
                // Keys and defaults here must match those in LoadLocalPlayerDataStream and the
                // Save methods below. A key spelled differently in one place reads and writes a
                // separate entry.
                playerStateDataMutator.SetLevel(LoadGameData("GameLevel", 1));
                // Missing coin and life fall back to the configured initial coin and maximum life,
                // cast to int before storing.
                playerStateDataMutator.SetCoin(LoadGameData("PlayerGameCoin", (int)gameConfigGetter.GameConfig_Misc_GetInitialCoin().Value));
                playerStateDataMutator.SetLife(LoadGameData("PlayerGameLife2", (int)gameConfigGetter.GameConfig_Misc_GetLifeMaximum().Value));
                // A missing timestamp defaults to the current Unix time, so the stored life-change
                // time starts at this first load.
                playerStateDataMutator.SetLifeLastChanged(LoadGameData("PlayerGameLifeLastAdded2", DateTimeUtility.GetUnixTimestampNow()));
                playerStateDataMutator.SetStar(LoadGameData("PlayerGameStar", 0));
                playerStateDataMutator.SetAreaProgress(LoadGameData("AreaProgressIndex", 0));
                playerStateDataMutator.SetEverPlayOn(LoadGameData("PlayerGameEverPlayOn", false));
                playerStateDataMutator.SetCurrentLanguage(LoadGameData("PlayerCurrentLanguage", string.Empty));
                // Dictionary loads pass no default, so a missing key yields, and saves, an empty
                // dictionary.
                playerStateDataMutator.SetValidWatchAdsObject(LoadDictionaryGameData<string, string>("PlayerRewardAdsTime"));
                playerStateDataMutator.SetUnlimitedLifeRemainingTime(LoadGameData("PlayerUnlimitedLifeRemainingTime", 0D));
                // The default is DateTime.UtcNow formatted with ToString() and the current
                // culture, so the text stored on first run depends on the device culture.
                playerStateDataMutator.SetUnlimitedLifeLastUpdate(LoadGameData("PlayerUnlimitedLifeLastUpdate", DateTime.UtcNow.ToString()));
                playerStateDataMutator.SetSignOutGoogleServiceValue(LoadGameData("PlayerIsEverSignOutGoogleServicesKey", false));
                playerStateDataMutator.SetIsFirstTime(LoadGameData("PlayerIsFirstTime", true));
                playerStateDataMutator.SetLastPlayOnAdsTime(LoadGameData("PlayerLastPlayOnAds", 0D));
                playerStateDataMutator.SetWatchRewardAdsTryCountObject(LoadDictionaryGameData<string, int>("PlayerAdsWatchTryCount"));
                playerStateDataMutator.SetWatchRewardAdsLastChangedObject(LoadDictionaryGameData<string, double>("PlayerAdsWatchLastChanged"));
                playerStateDataMutator.SetWinStreakCount(LoadGameData("PlayerWinStreakCount", 0));
                playerStateDataMutator.SetWinStreakResetableCount(LoadGameData("PlayerWinStreakCountResetable", 0));
                playerStateDataMutator.SetWinStreakLastEventId(LoadGameData("PlayerWinStreakLastEventID", string.Empty));
                playerStateDataMutator.SetPlayerGownWinLevelCount(LoadGameData("PlayerGownWinLevelCount", 0));
                playerStateDataMutator.SetPlayerGownWinLevelLastEventId(LoadGameData("PlayerGownWinStreakLastEventID", string.Empty));
                playerStateDataMutator.SetPlayerGownWinLevelLastClearedEventId(LoadGameData("PlayerGownWinStreakLastClearedEventID", string.Empty));
                playerStateDataMutator.SetLastLoadoutAdsTime(LoadGameData("PlayerLastLoadoutAds", 0D));
                playerStateDataMutator.SetPlayerLoseStreakCount(LoadGameData("PlayerLoseStreakCount", 0));

                // Each booster type has a PLAYER amount key and a SYSTEM amount key. They must
                // match what ObtainKeyAndUnlockKey builds for saving; for example, SHOVEL_STRIPE
                // reads PlayerGameShovelNew1 and PlayerGameSystemShovelNew1.
                playerBoosterDataMutator.SetBoosterAmount(BoosterType.SHOVEL, LoadGameData("PlayerGameShovel", 0));
                playerBoosterDataMutator.SetBoosterAmount(BoosterType.SHOVEL, LoadGameData("PlayerGameSystemShovel", 0), PlayerBoosterSource.SYSTEM);
                playerBoosterDataMutator.SetBoosterAmount(BoosterType.SHOVEL_STRIPE, LoadGameData("PlayerGameShovelNew1", 0));
                playerBoosterDataMutator.SetBoosterAmount(BoosterType.SHOVEL_STRIPE, LoadGameData("PlayerGameSystemShovelNew1", 0), PlayerBoosterSource.SYSTEM);
                playerBoosterDataMutator.SetBoosterAmount(BoosterType.SHOVEL_AREA, LoadGameData("PlayerGameShovelNew2", 0));
                playerBoosterDataMutator.SetBoosterAmount(BoosterType.SHOVEL_AREA, LoadGameData("PlayerGameSystemShovelNew2", 0), PlayerBoosterSource.SYSTEM);
                // Unlock keys are per booster type with no source split. The digits 0, 1 and 2
                // correspond to STRIPE_AREA, RAINBOW and DOUBLE_FLYING, as in
                // ObtainKeyAndUnlockKey.
                playerBoosterDataMutator.SetBoosterUnlock(BoosterType.STRIPE_AREA, LoadGameData("PlayerGameBoosterUnlock0", false));
                playerBoosterDataMutator.SetBoosterUnlock(BoosterType.RAINBOW, LoadGameData("PlayerGameBoosterUnlock1", false));
                playerBoosterDataMutator.SetBoosterUnlock(BoosterType.DOUBLE_FLYING, LoadGameData("PlayerGameBoosterUnlock2", false));
                playerBoosterDataMutator.SetBoosterUnlock(BoosterType.SHOVEL, LoadGameData("PlayerGameShovelUnlock", false));
                playerBoosterDataMutator.SetBoosterUnlock(BoosterType.SHOVEL_STRIPE, LoadGameData("PlayerGameShovelNewUnlock1", false));
                playerBoosterDataMutator.SetBoosterUnlock(BoosterType.SHOVEL_AREA, LoadGameData("PlayerGameShovelNewUnlock2", false));
                playerBoosterDataMutator.SetBoosterAmount(BoosterType.STRIPE_AREA, LoadGameData("PlayerGameBooster0", 0));
                playerBoosterDataMutator.SetBoosterAmount(BoosterType.STRIPE_AREA, LoadGameData("PlayerGameSystemBooster0", 0), PlayerBoosterSource.SYSTEM);
                playerBoosterDataMutator.SetBoosterAmount(BoosterType.RAINBOW, LoadGameData("PlayerGameBooster1", 0));
                playerBoosterDataMutator.SetBoosterAmount(BoosterType.RAINBOW, LoadGameData("PlayerGameSystemBooster1", 0), PlayerBoosterSource.SYSTEM);
                playerBoosterDataMutator.SetBoosterAmount(BoosterType.DOUBLE_FLYING, LoadGameData("PlayerGameBooster2", 0));
                playerBoosterDataMutator.SetBoosterAmount(BoosterType.DOUBLE_FLYING, LoadGameData("PlayerGameSystemBooster2", 0), PlayerBoosterSource.SYSTEM);

                // Quest collections use the list and hash-set loaders, which give an empty
                // collection, and save it, when the key is missing.
                playerQuestDataMutator.SetActiveQuest(LoadListGameData<string>("PlayerGameQuestActive"));
                playerQuestDataMutator.SetFinishedQuest(LoadHashSetGameData<string>("PlayerGameQuestFinished"));
                playerQuestDataMutator.SetPreviousQuestId(LoadGameData("PlayerGameQuestPreviousQuest", string.Empty));
                // This key defaults to -1 rather than 0.
                playerQuestDataMutator.SetLastDayQuestShown(LoadGameData("PlayerGameQuestLastDayQuestShown", -1));
                playerQuestDataMutator.SetUnseenFinishQuestId(LoadGameData("PlayerUnseenLastFinishQuest", string.Empty));
                playerQuestDataMutator.SetUnseenNewQuestId(LoadListGameData<string>("PlayerUnseenNewQuest"));

                // Decoration purchases are stored as a set of ids and decoration indexes as a
                // string-to-int dictionary.
                playerDecorationDataMutator.SetPlayerPurchasedDecoration(LoadHashSetGameData<string>("PurchasedDecorations"));
                playerDecorationDataMutator.SetPlayerDecorationIndexes(LoadDictionaryGameData<string, int>("DecorationsIndexes"));

                playerTutorialDataMutator.SetTutorialEnvironmentData(LoadListGameData<string>("TutorialsDone"));
                playerTutorialDataMutator.SetTutorialMatchThreeData(LoadDictionaryGameData<string, bool>("MatchThreeTutorClear"));

                // Music and SFX both default to on for a profile with no stored values.
                playerAudioSettingDataMutator.SetMusicOn(LoadGameData("Music", true));
                playerAudioSettingDataMutator.SetSFXOn(LoadGameData("SFX", true));

                playerAnalyticsDataMutator.SetSessionCount(LoadGameData("sessionCount", 0));
                playerAnalyticsDataMutator.SetLastLevelPlayedName(LoadGameData("lastLevelNamePlayed", string.Empty));
                playerAnalyticsDataMutator.SetQuestFinishCount(LoadGameData("questFinishCount", 0));
                playerAnalyticsDataMutator.SetPlayId(LoadGameData("playID", 0));
                playerAnalyticsDataMutator.SetIAPCount(LoadGameData("IAPCount", 0));
                playerAnalyticsDataMutator.SetFirstPlayDate(LoadGameData("FirstPlayDate", string.Empty));
                playerAnalyticsDataMutator.SetLastWinStreakId(LoadGameData<string>("LastWinStreakID", string.Empty));

                playerIAPDataMutator.SetPlayerBuyIAPCountList(LoadDictionaryGameData<string, int>("PlayerIAPBuyCount"));
                playerIAPDataMutator.SetPlayerRewardClaim(LoadListGameData<string>("PlayerClaimReward"));
                playerIAPDataMutator.SetPlayerBuyIAPLevelMetList(LoadDictionaryGameData<string, int>("PlayerIAPScheduleLevelEncounter"));
                playerIAPDataMutator.SetPlayerBuyIAPEndDateList(LoadDictionaryGameData<string, string>("PlayerIAPScheduleDateEncounter"));
                playerIAPDataMutator.SetPlayerIAPType(LoadGameData("PlayerIAPType", string.Empty));

                playerIAPDataMutator.SetShowedOffers(LoadListGameData<string>("PlayerShowedOffers"));
                playerIAPDataMutator.SetRejectedOffers(LoadListGameData<string>("PlayerRejectedOffers"));
                playerIAPDataMutator.SetBoughtOffers(LoadListGameData<string>("PlayerBoughtOffers"));
                // A missing offer time defaults to new DateTime(), which equals DateTime.MinValue.
                playerIAPDataMutator.SetLastTimeShowOffer(LoadGameData("PlayerLastTimeShowOffer", new DateTime()));

                playerIAPDataMutator.SetSumIapTransaction(LoadGameData("PlayerSumIapTransaction", 0f));
                playerIAPDataMutator.SetTotalIapTransactionCount(LoadGameData("PlayerTotalIapTransactionCount", 0));
                playerIAPDataMutator.SetActiveOfferBundleId(LoadGameData("PlayerActiveOfferBundle", string.Empty));

                // Metadata defaults are the current UTC time in a fixed "yyyy-MM-dd HH:mm:ss"
                // pattern with a literal GMT and offset appended, and the running
                // Application.version.
                playerSaveMetaDataMutator.SetLastUpdateTime(LoadGameData("DataLastUpdateTime", DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss \"GMT\"zzz")));
                playerSaveMetaDataMutator.SetAppVersion(LoadGameData("AppVersion", Application.version));
                playerSaveMetaDataMutator.SetEverRateUs(LoadGameData("EverRateUs", false));

                // Periodic challenge entries are stored as a list of whole objects under one key,
                // unlike the other sections, which hold scalars and string collections.
                playerPeriodicChallengeDataMutator.SetFromData(LoadListGameData<PlayerPeriodicChallengeData>("PeriodicChallengeData"));

                // Reached only when every load and setter above returned without throwing.
                result = true;
                if (Debug.isDebugBuild) Debug.Log("<color=orange>LOADING LOCAL PLAYER DATA INIT SUCCESS</color>");
            }
            catch (Exception)
            {
                result = false;
                if (Debug.isDebugBuild) Debug.LogError("LOADING LOCAL PLAYER DATA INIT FAILED");
            }
            return result;
        }

        /// <summary>
        /// Applies a PlayerData snapshot to the live data through the mutators, in the same section
        /// order as LoadLocalPlayerData, but touching no storage. Obscured values are unwrapped
        /// with explicit casts. A null section or field in the snapshot throws; the exception is
        /// caught, logged with its stack trace in debug builds, and reported as false, and setters
        /// already run keep their values.
        /// </summary>
        public bool LoadLocalPlayerDataFromObject(PlayerData playerData)
        {
            bool result = false;
            try
            {
                // Each Value is an obscured wrapper, and the cast yields the plain type the
                // mutator setter takes.
                playerStateDataMutator.SetLevel((int)playerData.playerStateData.level.Value);
                playerStateDataMutator.SetCoin((int)playerData.playerStateData.coin.Value);
                playerStateDataMutator.SetLife((int)playerData.playerStateData.life.Value);
                playerStateDataMutator.SetLifeLastChanged((double)playerData.playerStateData.lifeLastChanged.Value);
                playerStateDataMutator.SetStar((int)playerData.playerStateData.star.Value);
                playerStateDataMutator.SetAreaProgress((int)playerData.playerStateData.currentAreaProgress.Value);
                playerStateDataMutator.SetEverPlayOn((bool)playerData.playerStateData.playerEverPlayOn.Value);
                playerStateDataMutator.SetCurrentLanguage((string)playerData.playerStateData.currentLanguage.Value);
                // Dictionaries and plain lists from the snapshot are passed to the mutators as
                // they are, without conversion.
                playerStateDataMutator.SetValidWatchAdsObject(playerData.playerStateData.validWatchAds);
                playerStateDataMutator.SetUnlimitedLifeRemainingTime((double)playerData.playerStateData.unlimitedLifeRemainingTime.Value);
                playerStateDataMutator.SetUnlimitedLifeLastUpdate((string)playerData.playerStateData.unlimitedLifeLastUpdate.Value);
                playerStateDataMutator.SetSignOutGoogleServiceValue((bool)playerData.playerStateData.isEverSignOutGoogleServices.Value);
                playerStateDataMutator.SetIsFirstTime((bool)playerData.playerStateData.isFirstTime.Value);
                playerStateDataMutator.SetLastPlayOnAdsTime((double)playerData.playerStateData.lastPlayOnAds.Value);
                playerStateDataMutator.SetWatchRewardAdsTryCountObject(playerData.playerStateData.watchRewardAdsTryCount);
                playerStateDataMutator.SetWatchRewardAdsLastChangedObject(playerData.playerStateData.watchRewardAdsLastChanged);
                playerStateDataMutator.SetWinStreakCount((int)playerData.playerStateData.playerWinStreakCount.Value);
                playerStateDataMutator.SetWinStreakResetableCount((int)playerData.playerStateData.playerWinStreakResetableCount.Value);
                playerStateDataMutator.SetWinStreakLastEventId((string)playerData.playerStateData.playerWinStreakLastEventId.Value);
                playerStateDataMutator.SetPlayerGownWinLevelCount((int)playerData.playerStateData.playerGownWinLevelCount.Value);
                playerStateDataMutator.SetPlayerGownWinLevelLastEventId((string)playerData.playerStateData.playerGownWinLevelLastEventId.Value);
                playerStateDataMutator.SetPlayerGownWinLevelLastClearedEventId((string)playerData.playerStateData.playerGownWinLevelLastClearedEventId.Value);

                // Booster amounts here pass PlayerBoosterSource explicitly plus an extra false
                // argument to SetBoosterAmount, which the key-based loaders do not pass.
                playerBoosterDataMutator.SetBoosterAmount(BoosterType.SHOVEL, (int) playerData.playerBoosterData.shovel.Value, PlayerBoosterSource.PLAYER, false);
                playerBoosterDataMutator.SetBoosterAmount(BoosterType.SHOVEL, (int) playerData.playerBoosterData.systemShovel.Value, PlayerBoosterSource.SYSTEM, false);
                playerBoosterDataMutator.SetBoosterAmount(BoosterType.SHOVEL_STRIPE, (int) playerData.playerBoosterData.shovelStripe.Value, PlayerBoosterSource.PLAYER, false);
                playerBoosterDataMutator.SetBoosterAmount(BoosterType.SHOVEL_STRIPE, (int) playerData.playerBoosterData.systemShovelStripe.Value, PlayerBoosterSource.SYSTEM, false);
                playerBoosterDataMutator.SetBoosterAmount(BoosterType.SHOVEL_AREA, (int) playerData.playerBoosterData.shovelArea.Value, PlayerBoosterSource.PLAYER, false);
                playerBoosterDataMutator.SetBoosterAmount(BoosterType.SHOVEL_AREA, (int) playerData.playerBoosterData.systemShovelArea.Value, PlayerBoosterSource.SYSTEM, false);
                playerBoosterDataMutator.SetBoosterUnlock(BoosterType.STRIPE_AREA, (bool) playerData.playerBoosterData.boosterStripeAreaUnlocked.Value);
                playerBoosterDataMutator.SetBoosterUnlock(BoosterType.RAINBOW, (bool) playerData.playerBoosterData.boosterRainbowUnlocked.Value);
                playerBoosterDataMutator.SetBoosterUnlock(BoosterType.DOUBLE_FLYING, (bool) playerData.playerBoosterData.boosterDoubleFlyingUnlocked.Value);
                playerBoosterDataMutator.SetBoosterUnlock(BoosterType.SHOVEL, (bool) playerData.playerBoosterData.shovelUnlocked.Value);
                playerBoosterDataMutator.SetBoosterUnlock(BoosterType.SHOVEL_STRIPE, (bool) playerData.playerBoosterData.shovelStripeUnlocked.Value);
                playerBoosterDataMutator.SetBoosterUnlock(BoosterType.SHOVEL_AREA, (bool) playerData.playerBoosterData.shovelAreaUnlocked.Value);
                playerBoosterDataMutator.SetBoosterAmount(BoosterType.STRIPE_AREA, (int) playerData.playerBoosterData.boosterStripeArea.Value, PlayerBoosterSource.PLAYER, false);
                playerBoosterDataMutator.SetBoosterAmount(BoosterType.STRIPE_AREA, (int) playerData.playerBoosterData.systemBoosterStripeArea.Value, PlayerBoosterSource.SYSTEM, false);
                playerBoosterDataMutator.SetBoosterAmount(BoosterType.RAINBOW, (int) playerData.playerBoosterData.boosterRainbow.Value, PlayerBoosterSource.PLAYER, false);
                playerBoosterDataMutator.SetBoosterAmount(BoosterType.RAINBOW, (int) playerData.playerBoosterData.systemBoosterRainbow.Value, PlayerBoosterSource.SYSTEM, false);
                playerBoosterDataMutator.SetBoosterAmount(BoosterType.DOUBLE_FLYING, (int) playerData.playerBoosterData.boosterDoubleFlying.Value, PlayerBoosterSource.PLAYER, false);
                playerBoosterDataMutator.SetBoosterAmount(BoosterType.DOUBLE_FLYING, (int) playerData.playerBoosterData.systemBoosterDoubleFlying.Value, PlayerBoosterSource.SYSTEM, false);

                // Obscured string collections are converted to a plain List or HashSet before
                // being handed to the mutators.
                playerQuestDataMutator.SetActiveQuest(playerData.playerQuestData.activeQuest.ToStringList());
                playerQuestDataMutator.SetFinishedQuest(playerData.playerQuestData.finishedQuest.ToStringHashSet());
                playerQuestDataMutator.SetPreviousQuestId((string)playerData.playerQuestData.previousQuestId.Value);
                playerQuestDataMutator.SetLastDayQuestShown((int)playerData.playerQuestData.lastDayQuestShown.Value);
                playerQuestDataMutator.SetUnseenFinishQuestId((string)playerData.playerQuestData.unseenFinishQuest.Value);
                playerQuestDataMutator.SetUnseenNewQuestId(playerData.playerQuestData.unseenNewQuest.ToStringList());

                playerDecorationDataMutator.SetPlayerPurchasedDecoration(playerData.playerDecorationData.purchasedDecorations.ToStringHashSet());
                playerDecorationDataMutator.SetPlayerDecorationIndexes(playerData.playerDecorationData.DecorationsIndexes);

                playerTutorialDataMutator.SetTutorialEnvironmentData(playerData.playerTutorialData.tutorialDoneKeys.ToStringList());
                playerTutorialDataMutator.SetTutorialMatchThreeData(playerData.playerTutorialData.tutorialMatchThreeDoneKeys);

                playerAudioSettingDataMutator.SetMusicOn((bool)playerData.playerAudioSettingData.isMusicOn.Value);
                playerAudioSettingDataMutator.SetSFXOn((bool)playerData.playerAudioSettingData.isSfxOn.Value);

                playerAnalyticsDataMutator.SetSessionCount((int)playerData.playerAnalyticsData.sessionCount.Value);
                playerAnalyticsDataMutator.SetLastLevelPlayedName((string)playerData.playerAnalyticsData.lastLevelPlayedName.Value);
                playerAnalyticsDataMutator.SetQuestFinishCount((int)playerData.playerAnalyticsData.questFinishCount.Value);
                playerAnalyticsDataMutator.SetPlayId((int)playerData.playerAnalyticsData.playId.Value);
                playerAnalyticsDataMutator.SetIAPCount((int)playerData.playerAnalyticsData.iapCount.Value);
                playerAnalyticsDataMutator.SetFirstPlayDate((string)playerData.playerAnalyticsData.firstPlayDate.Value);
                playerAnalyticsDataMutator.SetLastWinStreakId((string)playerData.playerAnalyticsData.lastWinStreakId.Value);

                playerIAPDataMutator.SetPlayerBuyIAPCountList(playerData.playerIAPData.buyIAPCountList);
                playerIAPDataMutator.SetPlayerRewardClaim(playerData.playerIAPData.claimRewardList.ToStringList());
                playerIAPDataMutator.SetPlayerBuyIAPLevelMetList(playerData.playerIAPData.iapLastLevelMet);
                playerIAPDataMutator.SetPlayerBuyIAPEndDateList(playerData.playerIAPData.iapScheduleEndDate);
                playerIAPDataMutator.SetPlayerIAPType((string)playerData.playerIAPData.playerIAPType.Value);
                playerIAPDataMutator.SetShowedOffers(playerData.playerIAPData.showedOffers);
                playerIAPDataMutator.SetRejectedOffers(playerData.playerIAPData.rejectedOffers);
                playerIAPDataMutator.SetBoughtOffers(playerData.playerIAPData.boughtOffers);
                playerIAPDataMutator.SetLastTimeShowOffer(playerData.playerIAPData.lastTimeShowOffer);
                playerIAPDataMutator.SetSumIapTransaction(playerData.playerIAPData.sumIapTransaction);
                playerIAPDataMutator.SetTotalIapTransactionCount(playerData.playerIAPData.totalIapTransactionCount);
                playerIAPDataMutator.SetActiveOfferBundleId(playerData.playerIAPData.activeOfferBundleId);

                playerSaveMetaDataMutator.SetLastUpdateTime((string)playerData.playerSaveMetaData.lastUpdateTime.Value);
                playerSaveMetaDataMutator.SetAppVersion((string)playerData.playerSaveMetaData.appVersion.Value);
                playerSaveMetaDataMutator.SetEverRateUs((bool)playerData.playerSaveMetaData.everRateus.Value);

                playerPeriodicChallengeDataMutator.SetFromData(playerData.playerPeriodicChallengeDataContainer.playerPeriodicChallengeDataList);
                
                result = true;
                if (Debug.isDebugBuild) Debug.Log("<color=orange>LOADING LOCAL PLAYER DATA FROM OBJECT INIT SUCCESS</color>");
            }
            catch (Exception ex)
            {
                result = false;
                if (Debug.isDebugBuild) Debug.LogError("LOADING LOCAL PLAYER DATA FROM OBJECT INIT FAILED" + "\n" + ex.StackTrace);
            }
            return result;
        }
        
        /// <summary>
        /// Builds a PlayerData that refers to the injected live data objects themselves. Later
        /// changes to the live data show through it, and serializing it captures the state at that
        /// moment.
        /// </summary>
        public PlayerData LoadLocalPlayerDataObject()
        {
            var playerData = new PlayerData();
            playerData.playerStateData = playerStateData;
            playerData.playerBoosterData = playerBoosterData;
            playerData.playerQuestData = playerQuestData;
            playerData.playerDecorationData = playerDecorationData;
            playerData.playerTutorialData = playerTutorialData;
            playerData.playerAudioSettingData = playerAudioSettingData;
            playerData.playerAnalyticsData = playerAnalyticsData;
            playerData.playerIAPData = playerIAPData;
            playerData.playerSaveMetaData = playerSaveMetaData;
            playerData.playerPeriodicChallengeDataContainer = playerPeriodicChallengeDataContainer;
            return playerData;
        }
        
        /// <summary>
        /// Serializes the live profile with the shared settings, including $type entries wherever
        /// runtime and declared types differ. LoadPlayerDataFromJSON is the matching reader.
        /// </summary>
        public string LoadLocalPlayerDataJSON()
        {
            var playerData = LoadLocalPlayerDataObject();
            var serializedData = JsonConvert.SerializeObject(playerData, JsonSerializerSetting);
            return serializedData;
        }

        /// <summary>
        /// Deserializes a JSON profile only after HasForeignTypeName has accepted every $type entry
        /// in it. Otherwise it throws JsonSerializationException before Json.NET sees the text. The
        /// result is a detached PlayerData; to take effect it must be passed to
        /// SavePlayerDataFromObject or LoadLocalPlayerDataFromObject.
        /// </summary>
        public PlayerData LoadPlayerDataFromJSON(string jsonContent)
        {
            if (HasForeignTypeName(jsonContent))
            {
                throw new JsonSerializationException("Player data contains a type name outside the game assembly.");
            }
            var playerData = JsonConvert.DeserializeObject<PlayerData>(jsonContent, JsonSerializerSetting);
            return playerData;
        }

        /// <summary>
        /// Pre-scans the JSON token by token. Each $type property's value is resolved with
        /// Type.GetType without throwing. A null value, a name that does not resolve, or a type
        /// from any assembly other than the one defining PlayerData returns true at that first
        /// match. JSON with no $type properties, or only ones that resolve into that assembly,
        /// returns false.
        /// </summary>
        private static bool HasForeignTypeName(string jsonContent)
        {
            var ownAssembly = typeof(PlayerData).Assembly;
            using (var reader = new JsonTextReader(new StringReader(jsonContent)))
            {
                // Keeps date-like strings as plain strings during the scan, since only property
                // names and $type values are examined.
                reader.DateParseHandling = DateParseHandling.None;
                while (reader.Read())
                {
                    if (reader.TokenType == JsonToken.PropertyName && (string)reader.Value == "$type")
                    {
                        // ReadAsString advances the reader onto the property's value and returns
                        // it as text, or null for a JSON null.
                        var typeName = reader.ReadAsString();
                        var type = typeName == null ? null : Type.GetType(typeName, false);
                        if (type == null || type.Assembly != ownAssembly)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Builds one load stream per key now, with every default evaluated now, then returns a
        /// cold observable that runs them when subscribed. Merge(1) subscribes to one inner stream
        /// at a time, so keys load one after another in list order. The subscriber receives a
        /// single Unit and then completion once all keys have finished, or the error of the first
        /// key whose retries ran out.
        /// </summary>
        public IObservable<Unit> LoadLocalPlayerDataStream()
        {
            Debug.Log("<color=orange>LOADING LOCAL PLAYER STREAM</color>");
            var loadObservables = new List<IObservable<Unit>>();
            
            // Scalar keys pass LoadGameData as the loader. The method group binds to the (key,
            // default) overload because the delegate type is Func<string, T, T>, with T inferred
            // from the default.
            loadObservables.Add(LoadPlayerDataStream(playerStateDataMutator.SetLevel, LoadGameData, "GameLevel", 1));
            loadObservables.Add(LoadPlayerDataStream(playerStateDataMutator.SetCoin, LoadGameData, "PlayerGameCoin", (int)gameConfigGetter.GameConfig_Misc_GetInitialCoin().Value));
            loadObservables.Add(LoadPlayerDataStream(playerStateDataMutator.SetLife, LoadGameData, "PlayerGameLife2", (int)gameConfigGetter.GameConfig_Misc_GetLifeMaximum().Value));
            loadObservables.Add(LoadPlayerDataStream(playerStateDataMutator.SetLifeLastChanged, LoadGameData, "PlayerGameLifeLastAdded2", DateTimeUtility.GetUnixTimestampNow()));
            loadObservables.Add(LoadPlayerDataStream(playerStateDataMutator.SetStar, LoadGameData, "PlayerGameStar", 0));
            loadObservables.Add(LoadPlayerDataStream(playerStateDataMutator.SetAreaProgress, LoadGameData, "AreaProgressIndex", 0));
            loadObservables.Add(LoadPlayerDataStream(playerStateDataMutator.SetEverPlayOn, LoadGameData, "PlayerGameEverPlayOn", false));
            loadObservables.Add(LoadPlayerDataStream(playerStateDataMutator.SetCurrentLanguage, LoadGameData, "PlayerCurrentLanguage", string.Empty));
            // Collection keys pass an explicit empty default, because the loader delegate always
            // receives one, and the same default is what the setter gets if the key fails.
            loadObservables.Add(LoadPlayerDataStream(playerStateDataMutator.SetValidWatchAdsObject, LoadDictionaryGameData, "PlayerRewardAdsTime", new Dictionary<string, string>()));
            loadObservables.Add(LoadPlayerDataStream(playerStateDataMutator.SetUnlimitedLifeRemainingTime, LoadGameData, "PlayerUnlimitedLifeRemainingTime", 0D));
            loadObservables.Add(LoadPlayerDataStream(playerStateDataMutator.SetUnlimitedLifeLastUpdate, LoadGameData, "PlayerUnlimitedLifeLastUpdate", DateTime.UtcNow.ToString()));
            loadObservables.Add(LoadPlayerDataStream(playerStateDataMutator.SetSignOutGoogleServiceValue, LoadGameData, "PlayerIsEverSignOutGoogleServicesKey", false));
            loadObservables.Add(LoadPlayerDataStream(playerStateDataMutator.SetIsFirstTime, LoadGameData, "PlayerIsFirstTime", true));
            loadObservables.Add(LoadPlayerDataStream(playerStateDataMutator.SetLastPlayOnAdsTime, LoadGameData, "PlayerLastPlayOnAds", 0D));
            loadObservables.Add(LoadPlayerDataStream(playerStateDataMutator.SetWinStreakCount, LoadGameData, "PlayerWinStreakCount", 0));
            loadObservables.Add(LoadPlayerDataStream(playerStateDataMutator.SetWinStreakResetableCount, LoadGameData, "PlayerWinStreakCountResetable", 0));
            loadObservables.Add(LoadPlayerDataStream(playerStateDataMutator.SetWinStreakLastEventId, LoadGameData, "PlayerWinStreakLastEventID", string.Empty));
            loadObservables.Add(LoadPlayerDataStream(playerStateDataMutator.SetPlayerGownWinLevelCount, LoadGameData, "PlayerGownWinLevelCount", 0));
            loadObservables.Add(LoadPlayerDataStream(playerStateDataMutator.SetPlayerGownWinLevelLastEventId, LoadGameData, "PlayerGownWinStreakLastEventID", string.Empty));
            loadObservables.Add(LoadPlayerDataStream(playerStateDataMutator.SetPlayerGownWinLevelLastClearedEventId, LoadGameData, "PlayerGownWinStreakLastClearedEventID", string.Empty));
            loadObservables.Add(LoadPlayerDataStream(playerStateDataMutator.SetLastLoadoutAdsTime, LoadGameData, "PlayerLastLoadoutAds", 0D));
            loadObservables.Add(LoadPlayerDataStream(playerStateDataMutator.SetPlayerLoseStreakCount, LoadGameData, "PlayerLoseStreakCount", 0));
            loadObservables.Add(LoadPlayerDataStream(playerStateDataMutator.SetWatchRewardAdsTryCountObject, LoadDictionaryGameData, "PlayerAdsWatchTryCount", new Dictionary<string, int>()));
            loadObservables.Add(LoadPlayerDataStream(playerStateDataMutator.SetWatchRewardAdsLastChangedObject, LoadDictionaryGameData, "PlayerAdsWatchLastChanged", new Dictionary<string, double>()));
            
            // Booster setters need extra arguments, so they are wrapped in lambdas. Each lambda's
            // parameter type comes from the default: bool for unlock flags and int for amounts.
            loadObservables.Add(LoadPlayerDataStream(val => {playerBoosterDataMutator.SetBoosterUnlock(BoosterType.SHOVEL, val);}, LoadGameData, "PlayerGameShovelUnlock", false));
            loadObservables.Add(LoadPlayerDataStream(val => {playerBoosterDataMutator.SetBoosterAmount(BoosterType.SHOVEL, val);}, LoadGameData, "PlayerGameShovel", 0));
            loadObservables.Add(LoadPlayerDataStream(val => {playerBoosterDataMutator.SetBoosterAmount(BoosterType.SHOVEL, val, PlayerBoosterSource.SYSTEM);}, LoadGameData, "PlayerGameSystemShovel", 0));
            loadObservables.Add(LoadPlayerDataStream(val => {playerBoosterDataMutator.SetBoosterUnlock(BoosterType.SHOVEL_STRIPE, val);}, LoadGameData, "PlayerGameShovelNewUnlock1", false));
            loadObservables.Add(LoadPlayerDataStream(val => {playerBoosterDataMutator.SetBoosterAmount(BoosterType.SHOVEL_STRIPE, val);}, LoadGameData, "PlayerGameShovelNew1", 0));
            loadObservables.Add(LoadPlayerDataStream(val => {playerBoosterDataMutator.SetBoosterAmount(BoosterType.SHOVEL_STRIPE, val, PlayerBoosterSource.SYSTEM);}, LoadGameData, "PlayerGameSystemShovelNew1", 0));
            loadObservables.Add(LoadPlayerDataStream(val => {playerBoosterDataMutator.SetBoosterUnlock(BoosterType.SHOVEL_AREA, val);}, LoadGameData, "PlayerGameShovelNewUnlock2", false));
            loadObservables.Add(LoadPlayerDataStream(val => {playerBoosterDataMutator.SetBoosterAmount(BoosterType.SHOVEL_AREA, val);}, LoadGameData, "PlayerGameShovelNew2", 0));
            loadObservables.Add(LoadPlayerDataStream(val => {playerBoosterDataMutator.SetBoosterAmount(BoosterType.SHOVEL_AREA, val, PlayerBoosterSource.SYSTEM);}, LoadGameData, "PlayerGameSystemShovelNew2", 0));
            
            loadObservables.Add(LoadPlayerDataStream(val => {playerBoosterDataMutator.SetBoosterUnlock(BoosterType.STRIPE_AREA, val);}, LoadGameData, "PlayerGameBoosterUnlock0", false));
            loadObservables.Add(LoadPlayerDataStream(val => {playerBoosterDataMutator.SetBoosterUnlock(BoosterType.RAINBOW, val);}, LoadGameData, "PlayerGameBoosterUnlock1", false));
            loadObservables.Add(LoadPlayerDataStream(val => {playerBoosterDataMutator.SetBoosterUnlock(BoosterType.DOUBLE_FLYING, val);}, LoadGameData, "PlayerGameBoosterUnlock2", false));
            loadObservables.Add(LoadPlayerDataStream(val => {playerBoosterDataMutator.SetBoosterAmount(BoosterType.STRIPE_AREA, val);}, LoadGameData, "PlayerGameBooster0", 0));
            loadObservables.Add(LoadPlayerDataStream(val => {playerBoosterDataMutator.SetBoosterAmount(BoosterType.STRIPE_AREA, val, PlayerBoosterSource.SYSTEM);}, LoadGameData, "PlayerGameSystemBooster0", 0));
            loadObservables.Add(LoadPlayerDataStream(val => {playerBoosterDataMutator.SetBoosterAmount(BoosterType.RAINBOW, val);}, LoadGameData, "PlayerGameBooster1", 0));
            loadObservables.Add(LoadPlayerDataStream(val => {playerBoosterDataMutator.SetBoosterAmount(BoosterType.RAINBOW, val, PlayerBoosterSource.SYSTEM);}, LoadGameData, "PlayerGameSystemBooster1", 0));
            loadObservables.Add(LoadPlayerDataStream(val => {playerBoosterDataMutator.SetBoosterAmount(BoosterType.DOUBLE_FLYING, val);}, LoadGameData, "PlayerGameBooster2", 0));
            loadObservables.Add(LoadPlayerDataStream(val => {playerBoosterDataMutator.SetBoosterAmount(BoosterType.DOUBLE_FLYING, val, PlayerBoosterSource.SYSTEM);}, LoadGameData, "PlayerGameSystemBooster2", 0));

            // Lists and sets use their own loaders, so ES2 reads them with the matching collection
            // reader and migrates them the same way as scalars.
            loadObservables.Add(LoadPlayerDataStream(playerQuestDataMutator.SetActiveQuest, LoadListGameData, "PlayerGameQuestActive", new List<string>()));
            loadObservables.Add(LoadPlayerDataStream(playerQuestDataMutator.SetFinishedQuest, LoadHashSetGameData, "PlayerGameQuestFinished", new HashSet<string>()));
            loadObservables.Add(LoadPlayerDataStream(playerQuestDataMutator.SetPreviousQuestId, LoadGameData, "PlayerGameQuestPreviousQuest", string.Empty));
            loadObservables.Add(LoadPlayerDataStream(playerQuestDataMutator.SetLastDayQuestShown, LoadGameData, "PlayerGameQuestLastDayQuestShown", -1));
            loadObservables.Add(LoadPlayerDataStream(playerQuestDataMutator.SetUnseenFinishQuestId, LoadGameData, "PlayerUnseenLastFinishQuest", string.Empty));
            loadObservables.Add(LoadPlayerDataStream(playerQuestDataMutator.SetUnseenNewQuestId, LoadListGameData, "PlayerUnseenNewQuest", new List<string>()));

            loadObservables.Add(LoadPlayerDataStream(playerDecorationDataMutator.SetPlayerPurchasedDecoration, LoadHashSetGameData, "PurchasedDecorations", new HashSet<string>()));
            loadObservables.Add(LoadPlayerDataStream(playerDecorationDataMutator.SetPlayerDecorationIndexes, LoadDictionaryGameData, "DecorationsIndexes", new Dictionary<string, int>()));

            loadObservables.Add(LoadPlayerDataStream(playerTutorialDataMutator.SetTutorialEnvironmentData, LoadListGameData, "TutorialsDone", new List<string>()));
            loadObservables.Add(LoadPlayerDataStream(playerTutorialDataMutator.SetTutorialMatchThreeData, LoadDictionaryGameData, "MatchThreeTutorClear", new Dictionary<string, bool>()));

            loadObservables.Add(LoadPlayerDataStream(playerAudioSettingDataMutator.SetMusicOn, LoadGameData, "Music", true));
            loadObservables.Add(LoadPlayerDataStream(playerAudioSettingDataMutator.SetSFXOn, LoadGameData, "SFX", true));

            loadObservables.Add(LoadPlayerDataStream(playerAnalyticsDataMutator.SetSessionCount, LoadGameData, "sessionCount", 0));
            loadObservables.Add(LoadPlayerDataStream(playerAnalyticsDataMutator.SetLastLevelPlayedName, LoadGameData, "lastLevelNamePlayed", string.Empty));
            loadObservables.Add(LoadPlayerDataStream(playerAnalyticsDataMutator.SetQuestFinishCount, LoadGameData, "questFinishCount", 0));
            loadObservables.Add(LoadPlayerDataStream(playerAnalyticsDataMutator.SetPlayId, LoadGameData, "playID", 0));
            loadObservables.Add(LoadPlayerDataStream(playerAnalyticsDataMutator.SetIAPCount, LoadGameData, "IAPCount", 0));
            loadObservables.Add(LoadPlayerDataStream(playerAnalyticsDataMutator.SetFirstPlayDate, LoadGameData, "FirstPlayDate", string.Empty));
            loadObservables.Add(LoadPlayerDataStream(playerAnalyticsDataMutator.SetLastWinStreakId, LoadGameData, "LastWinStreakID", string.Empty));

            loadObservables.Add(LoadPlayerDataStream(playerIAPDataMutator.SetPlayerBuyIAPCountList, LoadDictionaryGameData, "PlayerIAPBuyCount", new Dictionary<string, int>()));
            loadObservables.Add(LoadPlayerDataStream(playerIAPDataMutator.SetPlayerRewardClaim, LoadListGameData, "PlayerClaimReward", new List<string>()));
            loadObservables.Add(LoadPlayerDataStream(playerIAPDataMutator.SetPlayerBuyIAPLevelMetList, LoadDictionaryGameData, "PlayerIAPScheduleLevelEncounter", new Dictionary<string, int>()));
            loadObservables.Add(LoadPlayerDataStream(playerIAPDataMutator.SetPlayerBuyIAPEndDateList, LoadDictionaryGameData, "PlayerIAPScheduleDateEncounter", new Dictionary<string, string>()));
            loadObservables.Add(LoadPlayerDataStream(playerIAPDataMutator.SetPlayerIAPType, LoadGameData, "PlayerIAPType", string.Empty));

            loadObservables.Add(LoadPlayerDataStream(playerIAPDataMutator.SetShowedOffers, LoadListGameData, "PlayerShowedOffers", new List<string>()));
            loadObservables.Add(LoadPlayerDataStream(playerIAPDataMutator.SetRejectedOffers, LoadListGameData, "PlayerRejectedOffers", new List<string>()));
            loadObservables.Add(LoadPlayerDataStream(playerIAPDataMutator.SetBoughtOffers, LoadListGameData, "PlayerBoughtOffers", new List<string>()));
            loadObservables.Add(LoadPlayerDataStream(playerIAPDataMutator.SetLastTimeShowOffer, LoadGameData, "PlayerLastTimeShowOffer", new DateTime()));
            
            loadObservables.Add(LoadPlayerDataStream(playerIAPDataMutator.SetSumIapTransaction, LoadGameData, "PlayerSumIapTransaction", 0f));
            loadObservables.Add(LoadPlayerDataStream(playerIAPDataMutator.SetTotalIapTransactionCount, LoadGameData, "PlayerTotalIapTransactionCount", 0));
            loadObservables.Add(LoadPlayerDataStream(playerIAPDataMutator.SetActiveOfferBundleId, LoadGameData, "PlayerActiveOfferBundle", string.Empty));

            // DateTime.UtcNow here is read while the list is built, not when the key is actually
            // loaded.
            loadObservables.Add(LoadPlayerDataStream(playerSaveMetaDataMutator.SetLastUpdateTime, LoadGameData, "DataLastUpdateTime", DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss \"GMT\"zzz")));
            loadObservables.Add(LoadPlayerDataStream(playerSaveMetaDataMutator.SetAppVersion, LoadGameData, "AppVersion", Application.version));
            loadObservables.Add(LoadPlayerDataStream(playerSaveMetaDataMutator.SetEverRateUs, LoadGameData, "EverRateUs", false));
            
            // Periodic challenge data is the last key in the list, so with Merge(1) it loads only
            // after every earlier key has finished.
            loadObservables.Add(LoadPlayerDataStream(playerPeriodicChallengeDataMutator.SetFromData, LoadListGameData, "PeriodicChallengeData", new List<PlayerPeriodicChallengeData>()));

            // The merged streams are subscribed inside Create, so nothing loads until the returned
            // observable is subscribed. It returns Disposable.Empty, so disposing the outer
            // subscription does not stop the inner loads.
            return Observable.Create<Unit>((obs) =>
            {
                loadObservables.Merge(1).Subscribe( 
                    (Unit) => { }, err =>
                    {
                        // The error is logged with its type only, then forwarded unchanged to the
                        // subscriber.
                        Debug.LogError("LOAD STREAM ERROR " + err.GetType());
                        obs.OnError(err);
                    }, () =>
                    {
                        // Completion of the merged stream means every key has set its value, so
                        // the single Unit signals that the whole profile is applied.
                        obs.OnNext(Unit.Default);
                        obs.OnCompleted();
                    });
                return Disposable.Empty;
            });
        }

        /// <summary>
        /// Wraps one key's load in a retrying observable. On success the loaded value is kept. ES2
        /// end-of-stream or invalid-data errors count as corruption: the key is deleted, the
        /// default is force-saved, and the stream completes normally with the default. Any other
        /// failure becomes LoadDataFailedException and goes to the retry logic. Whatever the
        /// outcome, Finally hands the current value to the setter, so a key that fails every
        /// attempt is set to its default.
        /// </summary>
        private IObservable<Unit> LoadPlayerDataStream<T>(Action<T> setAction, Func<string, T, T> loadAction, string key, T defaultValue)
        {
            if (setAction == null)
            {
                // A null setter gives an empty stream that completes at once, so Merge moves
                // straight on to the next key.
                return Observable.Empty<Unit>();
            }
            // tryCount and value live outside Create, so they are shared by every resubscription
            // the retry operator makes.
            int tryCount = 0;
            T value = defaultValue;
            IObservable<Unit> stream = null;
            stream = Observable.Create<Unit>(obs =>
            {
                // Progress fires at the start of every attempt, so a retried key reports progress
                // more than once.
                saveLoadProgressSignal.Fire(key, AnalyticsConst.SaveLoadType.LOAD);
                try
                {
                    // Any loader passed in writes the default into the store when the key is
                    // missing from both stores, as the Load methods above do.
                    value = loadAction(key, defaultValue);
                    obs.OnNext(Unit.Default);
                    obs.OnCompleted();
                }
                catch (Exception e)
                {
                    SOLLERIOException loadException = new SOLLERIOException.LoadDataFailedException();
                    // Only these two exception types take the corruption route; every other
                    // exception is treated as a possibly temporary failure and retried.
                    if (e is EndOfStreamException || e is ES2InvalidDataException)
                    {
                        loadException = new SOLLERIOException.CorruptedDataException();
                        saveDataCorruptSignal.Fire(key, AnalyticsConst.SaveLoadType.LOAD);
                        playerDataManager.DeleteGameData(key);
                        // Saved with force set to true, through the generic path because T may be
                        // a List, HashSet or Dictionary.
                        playerDataManager.SaveGenericGameData(key, defaultValue, true);
                        value = defaultValue;
                        obs.OnNext(Unit.Default);
                        obs.OnCompleted();
                    }
                    else
                    {
                        // The original exception is not passed on; the retry callback and the
                        // final error see only the LoadDataFailedException.
                        obs.OnError(loadException);
                    }
                }
                return Disposable.Empty;
            })
            .OnErrorRetry((Exception err) =>
                {
                    // The counter rises on each failed attempt. With MAX_RETRY_SAVE_LOAD_COUNT at
                    // 5, failures one to four log a retry warning. The fifth fires the fail signal
                    // and logs the error, after which the operator stops resubscribing and the
                    // error reaches the merged stream.
                    tryCount++;
                    if (tryCount >= MAX_RETRY_SAVE_LOAD_COUNT)
                    {
                        saveLoadFailSignal.Fire(key, AnalyticsConst.SaveLoadType.LOAD);
                        OnErrorLoad(key, err);
                    }
                    else
                    {
                        OnRetryLoad(key, tryCount);
                    }
                }, MAX_RETRY_SAVE_LOAD_COUNT, TimeSpan.FromMilliseconds(RETRY_DELAY_IN_MILLISECOND))
                .Finally(()=>
                { 
                    // Runs once, after the final attempt completes or errors, so the setter
                    // receives either the loaded value or the default. The finish signal follows
                    // the setter.
                    setAction?.Invoke(value);
                    saveLoadFinishSignal.Fire(key, AnalyticsConst.SaveLoadType.LOAD);
                });
            return stream;
        }

        /// <summary>
        /// Warning logged before each resubscription; for example, the second failure of GameLevel
        /// logs "Retry Load GameLevel 2/5".
        /// </summary>
        private void OnRetryLoad(string key, int tryCount)
        {
            Debug.LogWarning("Retry Load " + key + " " + tryCount + "/" + MAX_RETRY_SAVE_LOAD_COUNT);
        }
            
        /// <summary>
        /// Logged once, on the final failure, with the exception type and stack trace.
        /// </summary>
        private void OnErrorLoad(string key, Exception ex)
        {
            Debug.LogError("Failed Load " + key + " : " + ex.GetType() + "\n" + ex.StackTrace);
        }

        /// <summary>
        /// Analytics values, each under its own key. The parameterless form reads the live
        /// analytics data, and the FromObject form reads a snapshot.
        /// </summary>
        public void SavePlayerAnalyticsData()
        {
            SaveSessionCountData();
            SaveLastLevelPlayedData();
            SaveQuestFinishCountData();
            SavePlayIdData();
            SaveIAPCountData();
            SaveFirstPlayDateData();
            SaveLastWinStreakId();
        }

        public void SavePlayerAnalyticsDataFromObject(PlayerData playerData)
        {
            SaveSessionCountData(playerData.playerAnalyticsData.sessionCount.Value);
            SaveLastLevelPlayedData(playerData.playerAnalyticsData.lastLevelPlayedName.Value);
            SaveQuestFinishCountData(playerData.playerAnalyticsData.questFinishCount.Value);
            SavePlayIdData(playerData.playerAnalyticsData.playId.Value);
            SaveIAPCountData(playerData.playerAnalyticsData.iapCount.Value);
            SaveFirstPlayDateData(playerData.playerAnalyticsData.firstPlayDate.Value);
            SaveLastWinStreakId(playerData.playerAnalyticsData.lastWinStreakId.Value);
        }
        
        /// <summary>
        /// Parameterless Save methods read the current value from the injected data object and
        /// delegate to the overload that takes the value, which holds the storage key. Snapshot
        /// saves call that overload directly, so each key string appears in one place.
        /// </summary>
        public void SaveSessionCountData()
        {
            SaveSessionCountData(playerAnalyticsData.sessionCount.Value);
        }

        public void SaveSessionCountData(ObscuredInt value)
        {
            // Obscured values are unwrapped to plain types before saving, so the store holds
            // ordinary int, string, bool and double values that the loaders read back with the
            // same plain types.
            SaveGameData("sessionCount", (int) value);
        }

        public void SaveLastLevelPlayedData()
        {
            SaveLastLevelPlayedData(playerAnalyticsData.lastLevelPlayedName.Value);
        }
        
        public void SaveLastLevelPlayedData(ObscuredString value)
        {
            SaveGameData("lastLevelNamePlayed", (string) value);
        }

        public void SaveQuestFinishCountData()
        {
            SaveQuestFinishCountData(playerAnalyticsData.questFinishCount.Value);
        }
        
        public void SaveQuestFinishCountData(ObscuredInt value)
        {
            SaveGameData("questFinishCount", (int) value);
        }

        public void SavePlayIdData()
        {
            SavePlayIdData(playerAnalyticsData.playId.Value);
        }
        
        public void SavePlayIdData(ObscuredInt value)
        {
            SaveGameData("playID", (int) value);
        }

        public void SaveIAPCountData()
        {
            SaveIAPCountData(playerAnalyticsData.iapCount.Value);
        }
        
        public void SaveIAPCountData(ObscuredInt value)
        {
            SaveGameData("IAPCount", (int) value);
        }

        public void SaveFirstPlayDateData()
        {
            SaveFirstPlayDateData(playerAnalyticsData.firstPlayDate.Value);
        }
        
        public void SaveFirstPlayDateData(ObscuredString value)
        {
            SaveGameData("FirstPlayDate", (string) value);
        }

        public void SaveLastWinStreakId()
        {
            SaveLastWinStreakId(playerAnalyticsData.lastWinStreakId.Value);
        }
        
        public void SaveLastWinStreakId(ObscuredString value)
        {
            SaveGameData("LastWinStreakID", (string) value);
        }

        /// <summary>
        /// Two audio flags; both default to true when loaded with no stored value.
        /// </summary>
        public void SavePlayerAudioData()
        {
            SavePlayerBGMData();
            SavePlayerSFXData();
        }

        public void SavePlayerAudioDataFromObject(PlayerData playerData)
        {
            SavePlayerBGMData(playerData.playerAudioSettingData.isMusicOn.Value);
            SavePlayerSFXData(playerData.playerAudioSettingData.isSfxOn.Value);
        }

        public void SavePlayerBGMData()
        {
            SavePlayerBGMData(playerAudioSettingData.isMusicOn.Value);
        }

        public void SavePlayerBGMData(ObscuredBool value)
        {
            SaveGameData("Music", (bool) value);
        }

        public void SavePlayerSFXData()
        {
            SavePlayerSFXData(playerAudioSettingData.isSfxOn.Value);
        }

        public void SavePlayerSFXData(ObscuredBool value)
        {
            SaveGameData("SFX", (bool) value);
        }

        /// <summary>
        /// Saves twelve booster entries in total: amount and unlock for every booster type, first
        /// for PLAYER and then for SYSTEM. The unlock key has no source split, so each type's
        /// unlock flag is written twice with the same value.
        /// </summary>
        public void SavePlayerBoosterData()
        {
            SavePlayerBoosterData(BoosterType.SHOVEL, PlayerBoosterSource.PLAYER);
            SavePlayerBoosterData(BoosterType.SHOVEL_STRIPE, PlayerBoosterSource.PLAYER);
            SavePlayerBoosterData(BoosterType.SHOVEL_AREA, PlayerBoosterSource.PLAYER);
            SavePlayerBoosterData(BoosterType.DOUBLE_FLYING, PlayerBoosterSource.PLAYER);
            SavePlayerBoosterData(BoosterType.RAINBOW, PlayerBoosterSource.PLAYER);
            SavePlayerBoosterData(BoosterType.STRIPE_AREA, PlayerBoosterSource.PLAYER);

            SavePlayerBoosterData(BoosterType.SHOVEL, PlayerBoosterSource.SYSTEM);
            SavePlayerBoosterData(BoosterType.SHOVEL_STRIPE, PlayerBoosterSource.SYSTEM);
            SavePlayerBoosterData(BoosterType.SHOVEL_AREA, PlayerBoosterSource.SYSTEM);
            SavePlayerBoosterData(BoosterType.DOUBLE_FLYING, PlayerBoosterSource.SYSTEM);
            SavePlayerBoosterData(BoosterType.RAINBOW, PlayerBoosterSource.SYSTEM);
            SavePlayerBoosterData(BoosterType.STRIPE_AREA, PlayerBoosterSource.SYSTEM);
        }

        /// <summary>
        /// Snapshot version of the booster save. Each SYSTEM call reuses the unlock flag of the
        /// PLAYER call for the same type, so both writes to the shared unlock key carry the same
        /// value.
        /// </summary>
        public void SavePlayerBoosterDataFromObject(PlayerData playerData)
        {
            SavePlayerBoosterDataFromObject(BoosterType.SHOVEL, PlayerBoosterSource.PLAYER,
                (int)playerData.playerBoosterData.shovel.Value, 
                (bool)playerData.playerBoosterData.shovelUnlocked.Value);
            
            SavePlayerBoosterDataFromObject(BoosterType.SHOVEL_STRIPE, PlayerBoosterSource.PLAYER,
                (int)playerData.playerBoosterData.shovelStripe.Value, 
                (bool)playerData.playerBoosterData.shovelStripeUnlocked.Value);
            
            SavePlayerBoosterDataFromObject(BoosterType.SHOVEL_AREA, PlayerBoosterSource.PLAYER,
                (int)playerData.playerBoosterData.shovelArea.Value,
                (bool)playerData.playerBoosterData.shovelAreaUnlocked.Value);
            
            SavePlayerBoosterDataFromObject(BoosterType.DOUBLE_FLYING, PlayerBoosterSource.PLAYER,
                (int)playerData.playerBoosterData.boosterDoubleFlying.Value,
                (bool)playerData.playerBoosterData.boosterDoubleFlyingUnlocked.Value);
            
            SavePlayerBoosterDataFromObject(BoosterType.RAINBOW, PlayerBoosterSource.PLAYER,
                (int)playerData.playerBoosterData.boosterRainbow.Value,
                (bool)playerData.playerBoosterData.boosterRainbowUnlocked.Value);
            
            SavePlayerBoosterDataFromObject(BoosterType.STRIPE_AREA, PlayerBoosterSource.PLAYER,
                (int)playerData.playerBoosterData.boosterStripeArea.Value,
                (bool)playerData.playerBoosterData.boosterStripeAreaUnlocked.Value);

            
            SavePlayerBoosterDataFromObject(BoosterType.SHOVEL, PlayerBoosterSource.SYSTEM,
                (int)playerData.playerBoosterData.systemShovel.Value,
                (bool)playerData.playerBoosterData.shovelUnlocked.Value);
            
            SavePlayerBoosterDataFromObject(BoosterType.SHOVEL_STRIPE, PlayerBoosterSource.SYSTEM,
                (int)playerData.playerBoosterData.systemShovelStripe.Value,
                (bool)playerData.playerBoosterData.shovelStripeUnlocked.Value);
            
            SavePlayerBoosterDataFromObject(BoosterType.SHOVEL_AREA, PlayerBoosterSource.SYSTEM,
                (int)playerData.playerBoosterData.systemShovelArea.Value,
                (bool)playerData.playerBoosterData.shovelAreaUnlocked.Value);
            
            SavePlayerBoosterDataFromObject(BoosterType.DOUBLE_FLYING, PlayerBoosterSource.SYSTEM,
                (int)playerData.playerBoosterData.systemBoosterDoubleFlying.Value,
                (bool)playerData.playerBoosterData.boosterDoubleFlyingUnlocked.Value);
            
            SavePlayerBoosterDataFromObject(BoosterType.RAINBOW, PlayerBoosterSource.SYSTEM,
                (int)playerData.playerBoosterData.systemBoosterRainbow.Value,
                (bool)playerData.playerBoosterData.boosterRainbowUnlocked.Value);
            
            SavePlayerBoosterDataFromObject(BoosterType.STRIPE_AREA, PlayerBoosterSource.SYSTEM,
                (int)playerData.playerBoosterData.systemBoosterStripeArea.Value,
                (bool)playerData.playerBoosterData.boosterStripeAreaUnlocked.Value);
        }

        /// <summary>
        /// Resolves both keys for the pair, then saves the mutator's current amount for that source
        /// and the type's unlock state.
        /// </summary>
        public void SavePlayerBoosterData(BoosterType boosterType, PlayerBoosterSource source)
        {
            string key;
            string unlockKey;
            ObtainKeyAndUnlockKey(boosterType, source, out key, out unlockKey);
            SaveGameData(key, playerBoosterDataMutator.GetBoosterAmount(boosterType, source));
            SaveGameData(unlockKey, playerBoosterDataMutator.IsBoosterUnlock(boosterType));
        }

        /// <summary>
        /// Same key resolution as SavePlayerBoosterData, but the amount and unlock flag come from
        /// the caller instead of the mutator.
        /// </summary>
        public void SavePlayerBoosterDataFromObject(BoosterType boosterType, PlayerBoosterSource source, int value, bool isUnlocked)
        {
            string key;
            string unlockKey;
            ObtainKeyAndUnlockKey(boosterType, source, out key, out unlockKey);
            SaveGameData(key, value);
            SaveGameData(unlockKey, isUnlocked);
        }

        /// <summary>
        /// Builds storage keys from a base per booster family plus a per-type digit. SHOVEL has no
        /// digit: PlayerGameShovel or PlayerGameSystemShovel, with unlock PlayerGameShovelUnlock.
        /// SHOVEL_STRIPE and SHOVEL_AREA add 1 and 2 to the PlayerGameShovelNew bases, and
        /// STRIPE_AREA, RAINBOW and DOUBLE_FLYING add 0, 1 and 2 to the PlayerGameBooster bases.
        /// For example, RAINBOW with SYSTEM gives PlayerGameSystemBooster1 and
        /// PlayerGameBoosterUnlock1. These strings must stay identical to the keys the loaders
        /// read.
        /// </summary>
        private void ObtainKeyAndUnlockKey(BoosterType boosterType, PlayerBoosterSource source, out string key, out string unlockKey)
        {
            if (boosterType == BoosterType.SHOVEL)
            {
                if (source == PlayerBoosterSource.PLAYER)
                {
                    key = "PlayerGameShovel";
                }
                else
                {
                    key = "PlayerGameSystemShovel";
                }
                unlockKey = "PlayerGameShovelUnlock";
            }
            else if (boosterType == BoosterType.SHOVEL_STRIPE || boosterType == BoosterType.SHOVEL_AREA)
            {
                if (source == PlayerBoosterSource.PLAYER)
                {
                    key = "PlayerGameShovelNew";
                }
                else
                {
                    key = "PlayerGameSystemShovelNew";
                }
                unlockKey = "PlayerGameShovelNewUnlock";
            }
            else if (boosterType == BoosterType.DOUBLE_FLYING || boosterType == BoosterType.RAINBOW || boosterType == BoosterType.STRIPE_AREA)
            {
                if (source == PlayerBoosterSource.PLAYER)
                {
                    key = "PlayerGameBooster";
                }
                else
                {
                    key = "PlayerGameSystemBooster";
                }
                unlockKey = "PlayerGameBoosterUnlock";
            }
            else
            {
                // Any other booster type gets empty keys, and the switch below gives it no digit,
                // so both keys stay empty.
                key = string.Empty;
                unlockKey = string.Empty;
            }

            string suffix = string.Empty;
            switch (boosterType)
            {
                case BoosterType.SHOVEL:
                    // A null suffix is skipped by the IsNullOrEmpty check below, leaving the base
                    // key unchanged.
                    suffix = null;
                    break;
                case BoosterType.SHOVEL_STRIPE:
                    suffix = "1";
                    break;
                case BoosterType.SHOVEL_AREA:
                    suffix = "2";
                    break;
                case BoosterType.DOUBLE_FLYING:
                    suffix = "2";
                    break;
                case BoosterType.RAINBOW:
                    suffix = "1";
                    break;
                case BoosterType.STRIPE_AREA:
                    suffix = "0";
                    break;
                default:
                    suffix = null;
                    break;
            }

            // Appending to both keys keeps each amount key and its unlock key on the same digit.
            if (!string.IsNullOrEmpty(suffix))
            {
                key += suffix;
                unlockKey += suffix;
            }
        }
        
        public void SavePlayerDecorationData()
        {
            SavePlayerPurchasedDecorationData();
            SavePlayerDecorationIndexesData();
        }

        /// <summary>
        /// Snapshot version; decoration indexes are passed straight through as a dictionary.
        /// </summary>
        public void SavePlayerDecorationDataFromObject(PlayerData playerData)
        {
            SavePlayerPurchasedDecorationData(playerData.playerDecorationData.purchasedDecorations);
            SavePlayerDecorationIndexesData(playerData.playerDecorationData.DecorationsIndexes);
        }
        
        public void SavePlayerPurchasedDecorationData()
        {
            SavePlayerPurchasedDecorationData(playerDecorationData.purchasedDecorations);
        }
        
        public void SavePlayerDecorationIndexesData(Dictionary<string, int> value)
        {
            SaveDictionaryGameData("DecorationsIndexes", value);
        }

        public void SavePlayerDecorationIndexesData()
        {
            SavePlayerDecorationIndexesData(playerDecorationData.DecorationsIndexes);
        }

        /// <summary>
        /// Purchased decorations are an obscured reactive collection at runtime but are stored as a
        /// plain HashSet of strings, so duplicate ids collapse into one entry.
        /// </summary>
        public void SavePlayerPurchasedDecorationData(ObscuredStringReactiveCollection value)
        {
            SaveHashSetGameData("PurchasedDecorations", value.ToStringHashSet());
        }

        /// <summary>
        /// Twelve IAP entries, each queued separately under its own key.
        /// </summary>
        public void SavePlayerIAPData()
        {
            SavePlayerBuyIAPCount();
            SavePlayerClaimReward();
            SavePlayerBuyEncounterDate();
            SavePlayerBuyEncounterLevel();
            SavePlayerIAPType();
            SaveShowedOffers();
            SaveRejectedOffers();
            SaveBoughtOffers();
            SaveLastTimeShowOffer();
            SaveSumIapTransaction();
            SaveTotalIapTransactionCount();
            SaveActiveOfferBundleId();
        }
        
        /// <summary>
        /// Snapshot version covering the same twelve keys in the same order as SavePlayerIAPData.
        /// </summary>
        public void SavePlayerIAPDataFromObject(PlayerData playerData)
        {
            SavePlayerBuyIAPCount(playerData.playerIAPData.buyIAPCountList);
            SavePlayerClaimReward(playerData.playerIAPData.claimRewardList);
            SavePlayerBuyEncounterDate(playerData.playerIAPData.iapScheduleEndDate);
            SavePlayerBuyEncounterLevel(playerData.playerIAPData.iapLastLevelMet);
            SavePlayerIAPType(playerData.playerIAPData.playerIAPType.Value);
            SaveShowedOffers(playerData.playerIAPData.showedOffers);
            SaveRejectedOffers(playerData.playerIAPData.rejectedOffers);
            SaveBoughtOffers(playerData.playerIAPData.boughtOffers);
            SaveLastTimeShowOffer(playerData.playerIAPData.lastTimeShowOffer);
            SaveSumIapTransaction(playerData.playerIAPData.sumIapTransaction);
            SaveTotalIapTransactionCount(playerData.playerIAPData.totalIapTransactionCount);
            SaveActiveOfferBundleId(playerData.playerIAPData.activeOfferBundleId);
        }

        public void SavePlayerBuyIAPCount(Dictionary<string, int> value)
        {
            SaveDictionaryGameData("PlayerIAPBuyCount", value);            
        }
        
        public void SavePlayerBuyIAPCount()
        {
            SavePlayerBuyIAPCount(playerIAPData.buyIAPCountList);
        }

        public void SavePlayerClaimReward()
        {
            SavePlayerClaimReward(playerIAPData.claimRewardList);
        }
        
        public void SavePlayerClaimReward(ObscuredStringReactiveCollection value)
        {
            // Claimed rewards are stored as a list, so order and duplicates are kept, unlike the
            // hash-set keys.
            SaveListGameData("PlayerClaimReward", value.ToStringList());
        }

        public void SavePlayerBuyEncounterDate(Dictionary<string, string> value)
        {
            SaveDictionaryGameData("PlayerIAPScheduleDateEncounter", value);
        }

        public void SavePlayerBuyEncounterDate()
        {
            SavePlayerBuyEncounterDate(playerIAPData.iapScheduleEndDate);
        }

        public void SavePlayerBuyEncounterLevel(Dictionary<string, int> value)
        {
            SaveDictionaryGameData("PlayerIAPScheduleLevelEncounter", value);
        }
        
        public void SavePlayerBuyEncounterLevel()
        {
            SavePlayerBuyEncounterLevel(playerIAPData.iapLastLevelMet);
        }

        public void SavePlayerIAPType()
        {
            SavePlayerIAPType(playerIAPData.playerIAPType.Value);
        }

        public void SavePlayerIAPType(ObscuredString value)
        {
            SaveGameData("PlayerIAPType", (string) value);
        }

        public void SaveShowedOffers()
        {
            SaveShowedOffers(playerIAPData.showedOffers);
        }

        /// <summary>
        /// Offer lists are plain List&lt;string&gt; already and go to the list writer without
        /// conversion.
        /// </summary>
        public void SaveShowedOffers(List<string> showedOffers)
        {
            SaveListGameData("PlayerShowedOffers", showedOffers);
        }
        
        public void SaveRejectedOffers()
        {
            SaveRejectedOffers(playerIAPData.rejectedOffers);
        }

        public void SaveRejectedOffers(List<string> rejectedOffers)
        {
            SaveListGameData("PlayerRejectedOffers", rejectedOffers);
        }
        
        public void SaveBoughtOffers()
        {
            SaveBoughtOffers(playerIAPData.boughtOffers);
        }

        public void SaveBoughtOffers(List<string> boughtOffers)
        {
            SaveListGameData("PlayerBoughtOffers", boughtOffers);
        }
        
        public void SaveLastTimeShowOffer()
        {
            SaveLastTimeShowOffer(playerIAPData.lastTimeShowOffer);
        }
        
        public void SaveLastTimeShowOffer(DateTime lastTimeShowOffer)
        {
            // The DateTime is written as a single ES2 value and read back by LoadGameData with a
            // DateTime default.
            SaveGameData("PlayerLastTimeShowOffer", lastTimeShowOffer);
        }
        
        public void SaveSumIapTransaction()
        {
            SaveSumIapTransaction(playerIAPData.sumIapTransaction);
        }

        public void SaveSumIapTransaction(float sumIapTransaction)
        {
            // Stored as a float, so the loader's 0f default must stay a float literal for the
            // types to match.
            SaveGameData("PlayerSumIapTransaction", sumIapTransaction);
        }

        public void SaveTotalIapTransactionCount()
        {
            SaveTotalIapTransactionCount(playerIAPData.totalIapTransactionCount);
        }
        
        public void SaveTotalIapTransactionCount(int totalIapTransactionCount)
        {
            SaveGameData("PlayerTotalIapTransactionCount", totalIapTransactionCount);
        }

        public void SaveActiveOfferBundleId()
        {
            SaveActiveOfferBundleId(playerIAPData.activeOfferBundleId);
        }

        public void SaveActiveOfferBundleId(string activeOfferBundleId)
        {
            SaveGameData("PlayerActiveOfferBundle", activeOfferBundleId);
        }

        /// <summary>
        /// Prefix for per-announcement keys: the prefix plus the announcement id, holding the day
        /// number last passed to SaveAnnouncementDontShow.
        /// </summary>
        private const string PREFIX_PLAYER_ANNOUNCEMENT_ENCOUNTER_DAY_COUNT = "AN_DAY_COUNT-";
        /// <summary>
        /// Returns true unless the stored day equals currentDay. For example, after
        /// SaveAnnouncementDontShow(id, 12), day 12 returns false and day 13 returns true. A
        /// missing key reads as -1, and that read also writes -1 to the store.
        /// </summary>
        public bool Announcement_ShouldShownToday(string announcementID, int currentDay)
        {
            return LoadGameData(PREFIX_PLAYER_ANNOUNCEMENT_ENCOUNTER_DAY_COUNT + announcementID, -1) !=
                   currentDay;
        }
        
        /// <summary>
        /// Alias of SaveAnnouncementDontShow; both write the day under the same per-announcement
        /// key.
        /// </summary>
        public void Announcement_SaveDontShowDay(string announcementID, int dayCount)
        {
            SaveAnnouncementDontShow(announcementID, dayCount);
        }

        public void SaveAnnouncementDontShow(string announcementID, int dayCount)
        {
            SaveGameData(PREFIX_PLAYER_ANNOUNCEMENT_ENCOUNTER_DAY_COUNT + announcementID, dayCount);
        }

        /// <summary>
        /// Every locally encountered announcement id is kept in one list under this key.
        /// </summary>
        private const string PLAYER_LOCAL_ANNOUNCEMENT_ENCOUNTER_LIST = "AN_LOCAL_LIST";

        /// <summary>
        /// Reads the list from storage on every call, and the first call creates and saves an empty
        /// list.
        /// </summary>
        public List<string> LocalAnnouncement_GetLocalAnnouncementEncountered()
        {
            return LoadListGameData<string>(PLAYER_LOCAL_ANNOUNCEMENT_ENCOUNTER_LIST);
        }
        
        /// <summary>
        /// Reloads the whole list for each check, so repeated checks cost one store read each.
        /// </summary>
        public bool LocalAnnouncement_ShouldShown(string announcementID)
        {
            return !LocalAnnouncement_GetLocalAnnouncementEncountered().Contains(announcementID);
        }

        /// <summary>
        /// Read, append, write. An id already present causes no write, so ids are never added twice
        /// here.
        /// </summary>
        public void SaveLocalAnnouncementEncountered(string announcementID)
        {
            var list = LocalAnnouncement_GetLocalAnnouncementEncountered();
            if (!list.Contains(announcementID))
            {
                list.Add(announcementID);
                SaveListGameData(PLAYER_LOCAL_ANNOUNCEMENT_ENCOUNTER_LIST, list);
            }
        }
        
        /// <summary>
        /// Periodic challenges are saved as one list under a single key.
        /// </summary>
        public void SavePlayerPeriodicChallengeData()
        {
            SavePeriodicChallengeList();
        }
        
        public void SavePlayerPeriodicChallengeDataFromObject(PlayerData playerData)
        {
            SavePeriodicChallengeList(playerData.playerPeriodicChallengeDataContainer.playerPeriodicChallengeDataList);
        }
        public void SavePeriodicChallengeList()
        {
            SavePeriodicChallengeList(playerPeriodicChallengeDataContainer.playerPeriodicChallengeDataList);
        }
        /// <summary>
        /// A null list is stored as an empty list, so the loader never reads back a missing entry
        /// for this key after a save.
        /// </summary>
        public void SavePeriodicChallengeList(List<PlayerPeriodicChallengeData> value)
        {
            if (value == null)
            {
                value = new List<PlayerPeriodicChallengeData>();
            }
            SaveListGameData("PeriodicChallengeData", value);
        }
        
        /// <summary>
        /// Six quest entries: collections as list or set, ids as strings and the last shown day as
        /// an int.
        /// </summary>
        public void SavePlayerQuestData()
        {
            SaveActiveQuestData();
            SaveFinishedQuestData();
            SavePreviousQuestIdData();
            SaveLastQuestDayShown();
            SaveUnseenFinishQuest();
            SaveUnseenNewQuestData();
        }

        /// <summary>
        /// Snapshot version covering the same six keys.
        /// </summary>
        public void SavePlayerQuestDataFromObject(PlayerData playerData)
        {
            SaveActiveQuestData(playerData.playerQuestData.activeQuest);
            SaveFinishedQuestData(playerData.playerQuestData.finishedQuest);
            SavePreviousQuestIdData(playerData.playerQuestData.previousQuestId.Value);
            SaveLastQuestDayShown(playerData.playerQuestData.lastDayQuestShown.Value);
            SaveUnseenFinishQuest(playerData.playerQuestData.unseenFinishQuest.Value);
            SaveUnseenNewQuestData(playerData.playerQuestData.unseenNewQuest);
        }

        public void SaveActiveQuestData()
        {
            SaveActiveQuestData(playerQuestData.activeQuest);
        }
        
        public void SaveActiveQuestData(ObscuredStringReactiveCollection value)
        {
            SaveListGameData("PlayerGameQuestActive", value.ToStringList());
        }

        public void SaveFinishedQuestData()
        {
            SaveFinishedQuestData(playerQuestData.finishedQuest);
        }
        
        public void SaveFinishedQuestData(ObscuredStringReactiveCollection value)
        {
            // Finished quests use a HashSet, so each id is stored once regardless of how often it
            // appears in the collection.
            SaveHashSetGameData("PlayerGameQuestFinished", value.ToStringHashSet());
        }

        public void SavePreviousQuestIdData()
        {
            SavePreviousQuestIdData(playerQuestData.previousQuestId.Value);
        }

        public void SavePreviousQuestIdData(ObscuredString value)
        {
            SaveGameData("PlayerGameQuestPreviousQuest", (string) value);
        }

        public void SaveLastQuestDayShown()
        {
            SaveLastQuestDayShown(playerQuestData.lastDayQuestShown.Value);
        }
        
        public void SaveLastQuestDayShown(ObscuredInt value)
        {
            SaveGameData("PlayerGameQuestLastDayQuestShown", (int) value);
        }

        public void SaveUnseenFinishQuest()
        {
            SaveUnseenFinishQuest(playerQuestData.unseenFinishQuest.Value);
        }
        
        public void SaveUnseenFinishQuest(ObscuredString value)
        {
            SaveGameData("PlayerUnseenLastFinishQuest", (string) value);
        }

        public void SaveUnseenNewQuestData()
        {
            SaveUnseenNewQuestData(playerQuestData.unseenNewQuest);
        }

        public void SaveUnseenNewQuestData(ObscuredStringReactiveCollection value)
        {
            // Unseen new quests use a list, while finished quests use a set; the loader for each
            // key must use the matching collection reader.
            SaveListGameData("PlayerUnseenNewQuest", value.ToStringList());
        }

        /// <summary>
        /// Saves the metadata as it currently is, without refreshing it first.
        /// </summary>
        public void SavePlayerSaveMetaData()
        {
            SaveLastUpdateTimeData();
            SaveAppVersionData();
            SaveEverRateUsData();
        }

        /// <summary>
        /// Refreshes through the mutator first, so the values written are the refreshed ones.
        /// </summary>
        public void RefreshAndSavePlayerMetaData()
        {
            playerSaveMetaDataMutator.RefreshMetaData();
            SavePlayerSaveMetaData();
        }
        
        /// <summary>
        /// Snapshot version; the snapshot's timestamps and version are stored as given, without
        /// refreshing.
        /// </summary>
        public void SavePlayerSaveMetaDataFromObject(PlayerData playerData)
        {
            SaveLastUpdateTimeData(playerData.playerSaveMetaData.lastUpdateTime.Value);
            SaveAppVersionData(playerData.playerSaveMetaData.appVersion.Value);
            SaveEverRateUsData(playerData.playerSaveMetaData.everRateus.Value);
        }

        public void SaveLastUpdateTimeData()
        {
            SaveLastUpdateTimeData(playerSaveMetaData.lastUpdateTime.Value);
        }
        
        public void SaveLastUpdateTimeData(ObscuredString value)
        {
            SaveGameData("DataLastUpdateTime", (string) value);
        }

        public void SaveAppVersionData()
        {
            SaveAppVersionData(playerSaveMetaData.appVersion.Value);
        }

        public void SaveAppVersionData(ObscuredString value)
        {
            SaveGameData("AppVersion", (string) value);
        }

        public void SaveEverRateUsData()
        {
            SaveEverRateUsData(playerSaveMetaData.everRateus.Value);
        }
        
        public void SaveEverRateUsData(ObscuredBool value)
        {
            SaveGameData("EverRateUs", (bool) value);
        }
        
        /// <summary>
        /// Notification ids are stored as a list of ints under one key.
        /// </summary>
        public void SaveLocalNotificationData(List<int> value)
        {
            SaveListGameData("LocalNotification", value);
        }

        public void ClearLocalNotificationData()
        {
            // Clearing writes an empty list rather than deleting the key, so a later load finds an
            // empty list in the new store instead of looking in the legacy store.
            SaveListGameData("LocalNotification", new List<int>());
        }

        /// <summary>
        /// A missing key creates and saves an empty list.
        /// </summary>
        public List<int> LoadLocalNotificationData()
        {
            return LoadListGameData<int>("LocalNotification");
        }

        /// <summary>
        /// Saves twenty-two state entries from the live data. The unlimited-life values are saved
        /// only through their own methods below.
        /// </summary>
        public void SavePlayerStateData()
        {
            SavePlayerLevelData();
            SavePlayerCoinData();
            SavePlayerLifeData();
            SavePlayerLastLifeAddedData();
            SavePlayerStarData();
            SavePlayerAreaProgressData();
            SaveEverPlayOnData();
            SaveCurrentLanguage();
            SaveValidWatchAdsTime();
            SaveSignOutGoogleServiceValue();
            SaveIsFirstTime();
            SaveLastPlayOnAds();
            SaveWatchRewardAdsTryCount();
            SaveWatchRewardAdsLastChanged();
            SavePlayerWinStreakCount();
            SavePlayerWinStreakResetableCount();
            SavePlayerWinStreakLastEventId();
            SavePlayerGownWinLevelCount();
            SavePlayerGownWinLevelLastEventId();
            SavePlayerGownWinLevelLastClearedEventId();
            SaveLastLoadoutAds();
            SavePlayerLoseStreakCount();
        }

        /// <summary>
        /// Snapshot counterpart of SavePlayerStateData, covering the same twenty-two keys in the
        /// same order.
        /// </summary>
        public void SavePlayerStateDataFromObject(PlayerData playerData)
        {
            SavePlayerLevelData(playerData.playerStateData.level.Value);
            SavePlayerCoinData(playerData.playerStateData.coin.Value);
            SavePlayerLifeData(playerData.playerStateData.life.Value);
            SavePlayerLastLifeAddedData(playerData.playerStateData.lifeLastChanged.Value);
            SavePlayerStarData(playerData.playerStateData.star.Value);
            SavePlayerAreaProgressData(playerData.playerStateData.currentAreaProgress.Value);
            SaveEverPlayOnData(playerData.playerStateData.playerEverPlayOn.Value);
            SaveCurrentLanguage(playerData.playerStateData.currentLanguage.Value);
            SaveValidWatchAdsTime(playerData.playerStateData.validWatchAds);
            SaveSignOutGoogleServiceValue(playerData.playerStateData.isEverSignOutGoogleServices.Value);
            SaveIsFirstTime(playerData.playerStateData.isFirstTime.Value);
            SaveLastPlayOnAds(playerData.playerStateData.lastPlayOnAds.Value);
            SaveWatchRewardAdsTryCount(playerData.playerStateData.watchRewardAdsTryCount);
            SaveWatchRewardAdsLastChanged(playerData.playerStateData.watchRewardAdsLastChanged);
            SavePlayerWinStreakCount(playerData.playerStateData.playerWinStreakCount.Value);
            SavePlayerWinStreakResetableCount(playerData.playerStateData.playerWinStreakResetableCount.Value);
            SavePlayerWinStreakLastEventId(playerData.playerStateData.playerWinStreakLastEventId.Value);
            SavePlayerGownWinLevelCount(playerData.playerStateData.playerGownWinLevelCount.Value);
            SavePlayerGownWinLevelLastEventId(playerData.playerStateData.playerGownWinLevelLastEventId.Value);
            SavePlayerGownWinLevelLastClearedEventId(playerData.playerStateData.playerGownWinLevelLastClearedEventId.Value);
            SaveLastLoadoutAds(playerData.playerStateData.lastLoadoutAds.Value);
            SavePlayerLoseStreakCount(playerData.playerStateData.playerLoseStreakCount.Value);
        }

        public void SavePlayerLevelData()
        {
            SavePlayerLevelData(playerStateData.level.Value);
        }

        public void SavePlayerLevelData(ObscuredInt value)
        {
            SaveGameData("GameLevel", (int) value);
        }
        
        public void SavePlayerLifeData()
        {
            SavePlayerLifeData(playerStateData.life.Value);
        }
        
        public void SavePlayerLifeData(ObscuredInt value)
        {
            SaveGameData("PlayerGameLife2", (int) value);
        }

        public void SavePlayerLastLifeAddedData()
        {
            SavePlayerLastLifeAddedData(playerStateData.lifeLastChanged.Value);
        }

        public void SavePlayerLastLifeAddedData(ObscuredDouble value)
        {
            // Doubles are stored as plain double, matching the 0D and Unix-time defaults used when
            // loading.
            SaveGameData("PlayerGameLifeLastAdded2", (double) value);
        }

        public void SavePlayerCoinData()
        {
            SavePlayerCoinData(playerStateData.coin.Value);
        }
        
        public void SavePlayerCoinData(ObscuredInt value)
        {
            SaveGameData("PlayerGameCoin", (int) value);
        }

        public void SavePlayerStarData()
        {
            SavePlayerStarData(playerStateData.star.Value);
        }
        
        public void SavePlayerStarData(ObscuredInt value)
        {
            SaveGameData("PlayerGameStar", (int) value);
        }

        public void SavePlayerAreaProgressData()
        {
            SavePlayerAreaProgressData(playerStateData.currentAreaProgress.Value);
        }
        
        public void SavePlayerAreaProgressData(ObscuredInt value)
        {
            SaveGameData("AreaProgressIndex", (int) value);
        }

        public void SaveEverPlayOnData()
        {
            SaveEverPlayOnData(playerStateData.playerEverPlayOn.Value);
        }

        public void SaveEverPlayOnData(ObscuredBool value)
        {
            SaveGameData("PlayerGameEverPlayOn", (bool) value);
        }

        public void SaveCurrentLanguage()
        {
            SaveCurrentLanguage(playerStateData.currentLanguage.Value);
        }

        public void SaveCurrentLanguage(ObscuredString value)
        {
            SaveGameData("PlayerCurrentLanguage", (string) value);
        }

        public void SaveValidWatchAdsTime()
        {
            SaveValidWatchAdsTime(playerStateData.validWatchAds);
        }

        /// <summary>
        /// A null dictionary is stored as an empty one, so the key always holds a readable
        /// dictionary after a save.
        /// </summary>
        public void SaveValidWatchAdsTime(Dictionary<string, string> value)
        {
            if (value != null)
            {
                SaveDictionaryGameData("PlayerRewardAdsTime", value);
            }
            else
            {
                SaveDictionaryGameData("PlayerRewardAdsTime", new Dictionary<string, string>());
            }
        }

        public void SavePlayerUnlimitedLifeRemainingTime()
        {
            SavePlayerUnlimitedLifeRemainingTime(playerStateData.unlimitedLifeRemainingTime.Value);
        }
        
        public void SavePlayerUnlimitedLifeRemainingTime(ObscuredDouble value)
        {
            SaveGameData("PlayerUnlimitedLifeRemainingTime", (double) value);
        }

        public void SavePlayerUnlimitedLifeLastUpdate()
        {
            SavePlayerUnlimitedLifeLastUpdate(playerStateData.unlimitedLifeLastUpdate.Value);
        }
        
        public void SavePlayerUnlimitedLifeLastUpdate(ObscuredString value)
        {
            SaveGameData("PlayerUnlimitedLifeLastUpdate", (string) value);
        }
        
        public void SaveSignOutGoogleServiceValue()
        {
            SaveSignOutGoogleServiceValue(playerStateData.isEverSignOutGoogleServices.Value);
        }

        public void SaveSignOutGoogleServiceValue(ObscuredBool value)
        {
            SaveGameData("PlayerIsEverSignOutGoogleServicesKey", (bool) value);
        }

        public void SaveIsFirstTime()
        {
            SaveIsFirstTime(playerStateData.isFirstTime.Value);
        }

        public void SaveIsFirstTime(ObscuredBool value)
        {
            SaveGameData("PlayerIsFirstTime", (bool) value);
        }
        
        public void SaveLastPlayOnAds()
        {
            SaveLastPlayOnAds(playerStateData.lastPlayOnAds.Value);
        }

        public void SaveLastPlayOnAds(ObscuredDouble value)
        {
            SaveGameData("PlayerLastPlayOnAds", (double) value);
        }

        public void SaveWatchRewardAdsTryCount()
        {
            SaveWatchRewardAdsTryCount(playerStateData.watchRewardAdsTryCount);
        }

        /// <summary>
        /// Same null-to-empty rule as the reward-ads dictionary, with int values.
        /// </summary>
        public void SaveWatchRewardAdsTryCount(Dictionary<string, int> value)
        {
            if (value != null)
            {
                SaveDictionaryGameData("PlayerAdsWatchTryCount", value);
            }
            else
            {
                SaveDictionaryGameData("PlayerAdsWatchTryCount", new Dictionary<string, int>());
            }
        }

        public void SaveWatchRewardAdsLastChanged()
        {
            SaveWatchRewardAdsLastChanged(playerStateData.watchRewardAdsLastChanged);
        }

        /// <summary>
        /// Same null-to-empty rule, with double values.
        /// </summary>
        public void SaveWatchRewardAdsLastChanged(Dictionary<string, double> value)
        {
            if (value != null)
            {
                SaveDictionaryGameData("PlayerAdsWatchLastChanged", value);
            }
            else
            {
                SaveDictionaryGameData("PlayerAdsWatchLastChanged", new Dictionary<string, double>());
            }
        }

        public void SavePlayerWinStreakCount()
        {
            SavePlayerWinStreakCount(playerStateData.playerWinStreakCount.Value);
        }

        public void SavePlayerWinStreakCount(ObscuredInt value)
        {
            SaveGameData("PlayerWinStreakCount", (int) value);
        }

        public void SavePlayerWinStreakResetableCount()
        {
            SavePlayerWinStreakResetableCount(playerStateData.playerWinStreakResetableCount.Value);
        }

        public void SavePlayerWinStreakResetableCount(ObscuredInt value)
        {
            SaveGameData("PlayerWinStreakCountResetable", (int) value);
        }

        public void SavePlayerWinStreakLastEventId()
        {
            SavePlayerWinStreakLastEventId(playerStateData.playerWinStreakLastEventId.Value);
        }
        
        public void SavePlayerWinStreakLastEventId(ObscuredString value)
        {
            SaveGameData("PlayerWinStreakLastEventID", (string) value);
        }

        public void SavePlayerGownWinLevelCount()
        {
            SavePlayerGownWinLevelCount(playerStateData.playerGownWinLevelCount.Value);
        }

        public void SavePlayerGownWinLevelCount(ObscuredInt value)
        {
            SaveGameData("PlayerGownWinLevelCount", (int) value);
        }

        public void SavePlayerGownWinLevelLastEventId()
        {
            SavePlayerGownWinLevelLastEventId(playerStateData.playerGownWinLevelLastEventId.Value);
        }
        
        public void SavePlayerGownWinLevelLastEventId(ObscuredString value)
        {
            SaveGameData("PlayerGownWinStreakLastEventID", (string) value);
        }

        public void SavePlayerGownWinLevelLastClearedEventId()
        {
            SavePlayerGownWinLevelLastClearedEventId(playerStateData.playerGownWinLevelLastClearedEventId.Value);
        }
        
        public void SavePlayerGownWinLevelLastClearedEventId(ObscuredString value)
        {
            SaveGameData("PlayerGownWinStreakLastClearedEventID", (string) value);
        }
        
        public void SaveLastLoadoutAds()
        {
            SaveLastLoadoutAds(playerStateData.lastLoadoutAds.Value);
        }

        public void SaveLastLoadoutAds(ObscuredDouble value)
        {
            SaveGameData("PlayerLastLoadoutAds", (double) value);
        }

        public void SavePlayerLoseStreakCount()
        {
            SavePlayerLoseStreakCount(playerStateData.playerLoseStreakCount.Value);
        }

        public void SavePlayerLoseStreakCount(ObscuredInt value)
        {
            SaveGameData("PlayerLoseStreakCount", (int) value);
        }

        /// <summary>
        /// Two tutorial collections: the environment list of done keys and the match-three
        /// dictionary of flags.
        /// </summary>
        public void SavePlayerTutorialData()
        {
            SaveEnvironmentTutorialData();
            SaveMatchThreeTutorialData();
        }
        
        /// <summary>
        /// Snapshot version of the tutorial save.
        /// </summary>
        public void SavePlayerTutorialDataFromObject(PlayerData playerData)
        {
            SaveEnvironmentTutorialData(playerData.playerTutorialData.tutorialDoneKeys);
            SaveMatchThreeTutorialData(playerData.playerTutorialData.tutorialMatchThreeDoneKeys);
        }

        public void SaveEnvironmentTutorialData()
        {
            SaveEnvironmentTutorialData(playerTutorialData.tutorialDoneKeys);
        }

        public void SaveEnvironmentTutorialData(ObscuredStringReactiveCollection value)
        {
            // Tutorial keys are converted from the obscured collection to a plain list before
            // saving.
            SaveListGameData("TutorialsDone", value.ToStringList());
        }

        /// <summary>
        /// Both this method and Tutorial_IsTutorialFinishTriggered read the same key, TutorClear
        /// followed by the given name. They therefore see whatever ClearTutorial, SaveTutorialClear
        /// or Tutorial_SetTutorialFinishTriggered wrote. For example, ClearTutorial("Intro") writes
        /// true under TutorClearIntro, and both readers then return true. A missing key reads as
        /// false and is saved as false.
        /// </summary>
        public bool IsTutorialClear(string tutorialSequenceName)
        {
            return LoadGameData("TutorClear" + tutorialSequenceName, false);
        }

        /// <summary>
        /// Always writes true; use SaveTutorialClear with false to reset the flag.
        /// </summary>
        public void ClearTutorial(string tutorialSequenceName)
        {
            SaveTutorialClear(tutorialSequenceName, true);
        }
        
        public void SaveTutorialClear(string tutorialSequenceName, bool done)
        {
            SaveGameData("TutorClear" + tutorialSequenceName, done);
        }

        public void SaveMatchThreeTutorialData()
        {
            SaveMatchThreeTutorialData(playerTutorialData.tutorialMatchThreeDoneKeys);
        }
        
        public void SaveMatchThreeTutorialData(Dictionary<string, bool> value)
        {
            // The match-three tutorial flags are saved as one dictionary under a single key, not
            // as separate TutorClear keys.
            SaveDictionaryGameData("MatchThreeTutorClear", value);
        }
        
        public bool Tutorial_IsTutorialFinishTriggered(string tutorialId)
        {
            return LoadGameData("TutorClear" + tutorialId, false);
        }

        public void Tutorial_SetTutorialFinishTriggered(string tutorialId, bool value)
        {
            // Writes the same TutorClear key that IsTutorialClear reads.
            SaveGameData("TutorClear" + tutorialId, value);
        }      

        /// <summary>
        /// Total load attempts per key in LoadPlayerDataStream, counting the first; the fifth
        /// failure ends that key's retries.
        /// </summary>
        public const int MAX_RETRY_SAVE_LOAD_COUNT = 5;
        /// <summary>
        /// Delay, in milliseconds, between a failed load attempt and the next one.
        /// </summary>
        public const int RETRY_DELAY_IN_MILLISECOND = 20;
      }
}
