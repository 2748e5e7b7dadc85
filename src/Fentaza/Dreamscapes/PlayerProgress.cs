/*
 * Keeps the player's saved progress in static members backed by ES2 storage under string keys.
 * Scalar values such as level, coin, life and boosters go straight through LoadGameData and
 * SaveGameData on every access, with no in-memory copy, so each Add method is a read followed by a
 * write. Reads prefer the PlayerPrefs location, copy a value found only in the LegacySettings file
 * location across to it, and otherwise store and return the given default. Decoration and tutorial
 * collections are loaded once and cached in static fields, and decoration changes are written back
 * whole. Coin, star, shovel and booster writes notify listeners through currencyChangedSignal when
 * it is set.
 */
using System;
using System.Collections.Generic;
// using HW.Purchasing;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Fentaza.CloudSave;
using UnityEngine;

namespace Fentaza.Dreamscapes
{
    public static class PlayerProgress
    {
        /// <summary>
        /// Static and assigned from outside; FireCurrencyChangedSignal skips the notification while
        /// it is null.
        /// </summary>
        public static CurrencyChangedSignal currencyChangedSignal;

        public const int INITIAL_COIN = 1000;
        public const int MAX_LIFE = 5;

        /// <summary>
        /// Created lazily by the properties below; both use the same encryption options and differ
        /// only in where data is stored.
        /// </summary>
        private static ES2Settings _legacySettings;
        private static ES2Settings _newSettings;

        private static ES2Settings LegacySettings
        {
            get
            {
                if (_legacySettings == null)
                {
                    _legacySettings = new ES2Settings
                    {
                        encrypt = true,
                        encryptionType = ES2Settings.EncryptionType.Obfuscate,
                        saveLocation = ES2Settings.SaveLocation.File
                    };
                }
                return _legacySettings;
            }
        }

        private static ES2Settings NewSettings
        {
            get
            {
                if (_newSettings == null)
                {
                    _newSettings = new ES2Settings
                    {
                        encrypt = true,
                        encryptionType = ES2Settings.EncryptionType.Obfuscate,
                        saveLocation = ES2Settings.SaveLocation.PlayerPrefs
                    };
                }
                return _newSettings;
            }
        }

        public static void SaveGameData<T>(T obj, string key)
        {
            // Writes always go to the PlayerPrefs location, never to the file location.
            ES2.Save(obj, key, NewSettings);
        }

        public static T LoadGameData<T>(string key, ES2Settings settings)
        {
            return ES2.Load<T>(key, settings);
        }

        /// <summary>
        /// Resolves in three steps. A value under NewSettings is returned as is. A value found only
        /// under LegacySettings is loaded and rewritten under NewSettings, so the next read takes
        /// the first branch. Otherwise defaultValue is saved and returned, so even a plain read
        /// writes storage on first access.
        /// </summary>
        public static T LoadGameData<T>(string key, T defaultValue)
        {
            if (ES2.Exists(key, NewSettings))
            {
                return LoadGameData<T>(key, NewSettings);
            }
            else if (ES2.Exists(key, LegacySettings))
            {
                // Migrate
                var dataFromLegacy = LoadGameData<T>(key, LegacySettings);
                SaveGameData(dataFromLegacy, key);
                return dataFromLegacy;
            }
            else
            {
                // Assign default value
                SaveGameData(defaultValue, key);
                return defaultValue;
            }
        }

        private static void FireCurrencyChangedSignal(CurrencyEnum currencyEnum)
        {
            currencyChangedSignal?.Fire(currencyEnum);
        }

        // level
        private static string levelKey = "GameLevel";

        /// <summary>
        /// On first read the default level 1 is both returned and stored.
        /// </summary>
        public static int level
        {
            get => LoadGameData(levelKey, 1);
            set => SaveLevelData(value);
        }

        public static void SaveLevelData(int level) => SaveGameData(level, levelKey);

        public static void AddLevel(int addition)
        {
            SaveLevelData(level + addition);
        }

        // coin
        private static string coinKey = "PlayerGameCoin";

        public static int coin
        {
            get => LoadGameData(coinKey, INITIAL_COIN);
            set => SaveCoinData(value);
        }

        public static void SaveCoinData(int coin)
        {
            SaveGameData(coin, coinKey);
            FireCurrencyChangedSignal(CurrencyEnum.COIN);
        }

        /// <summary>
        /// Read-modify-write: with coin 1000, AddCoin(250) saves 1250 and fires the COIN signal.
        /// </summary>
        public static void AddCoin(int addition)
        {
            SaveCoinData(coin + addition);
        }

        /// <summary>
        /// Passes the negated cost to AddCoin; nothing here checks the balance, so the stored coin
        /// can drop below zero unless the caller checks IsCoinEnough first.
        /// </summary>
        public static void UseCoin(int cost)
        {
            AddCoin(-cost);
        }

        public static bool IsCoinEnough(int cost)
        {
            return coin >= cost;
        }

        // life
        private static string lifeKey = "PlayerGameLife2";
        private static string lifeLastAddedKey = "PlayerGameLifeLastAdded2";

        public static int life
        {
            get => LoadGameData(lifeKey, MAX_LIFE);
            set => SaveLifeData(value);
        }

        /// <summary>
        /// When nothing is stored yet, the current Unix timestamp is both returned and saved as the
        /// starting point.
        /// </summary>
        public static double lifeLastChanged
        {
            get => LoadGameData(lifeLastAddedKey, DateTimeUtility.GetUnixTimestampNow());
            set => SaveLifeLastAddedData(value);
        }

        /// <summary>
        /// The signal is fired here rather than in SaveLifeData, so assigning life directly saves
        /// without notifying listeners.
        /// </summary>
        public static void AddLife(int addition)
        {
            SaveLifeData(life + addition);
            FireCurrencyChangedSignal(CurrencyEnum.LIFE);
        }

        public static void SaveLifeData(int life)
        {
            // Clamped to 0..MAX_LIFE before saving: with life 4, AddLife(3) stores 5 and
            // AddLife(-9) stores 0.
            life = Mathf.Clamp(life, 0, MAX_LIFE);
            SaveGameData(life, lifeKey);
        }

        public static void SaveLifeLastAddedData(double time) => SaveGameData(time, lifeLastAddedKey);

        // star
        private static string starKey = "PlayerGameStar";

        public static int star
        {
            get => LoadGameData(starKey, 0);
            set => SaveStarData(value);
        }

        public static void AddStar(int addition)
        {
            SaveStarData(star + addition);
        }

        public static void SaveStarData(int star)
        {
            SaveGameData(star, starKey);
            FireCurrencyChangedSignal(CurrencyEnum.STAR);
        }

        /// <summary>
        /// Goes through the setters, so coin, star, shovel and the three boosters fire currency
        /// signals while level and life do not. Unlock flags, tutorials, decorations, everPlayOn
        /// and area progress keep their values.
        /// </summary>
        public static void ResetPlayerProgress()
        {
            level = 1;
            coin = INITIAL_COIN;
            life = MAX_LIFE;
            star = 0;
            shovel = 0;
            SaveBoosterData(0, 0);
            SaveBoosterData(1, 0);
            SaveBoosterData(2, 0);
        }

        // everPlayOn
        private static string everPlayOnKey = "PlayerGameEverPlayOn";

        public static bool everPlayOn
        {
            get => LoadGameData(everPlayOnKey, false);
            set => SaveEverPlayOn(value);
        }

        public static void SaveEverPlayOn(bool unlocked) => SaveGameData(unlocked, everPlayOnKey);

        // shovel
        private static string shovelKey = "PlayerGameShovel";

        public static int shovel
        {
            get => LoadGameData(shovelKey, 0);
            set => SaveShovelData(value);
        }

        public static void AddShovel(int addition)
        {
            SaveShovelData(shovel + addition);
        }

        public static void SaveShovelData(int shovel)
        {
            SaveGameData(shovel, shovelKey);
            FireCurrencyChangedSignal(CurrencyEnum.SHOVEL);
        }

        // shovelUnlock
        private static string shovelUnlockKey = "PlayerGameShovelUnlock";

        public static bool shovelUnlock
        {
            get => LoadGameData(shovelUnlockKey, false);
            set => SaveShovelUnlockData(value);
        }

        public static void SaveShovelUnlockData(bool unlocked)
        {
            SaveGameData(unlocked, shovelUnlockKey);
            // Fires the SHOVEL signal as the shovel count does, so listeners refresh on unlock as
            // well.
            FireCurrencyChangedSignal(CurrencyEnum.SHOVEL);
        }

        // booster
        private static string boosterKey = "PlayerGameBooster";

        /// <summary>
        /// Each booster has its own key made by appending the index, so index 2 reads
        /// "PlayerGameBooster2"; an index with nothing stored yields 0 and stores it.
        /// </summary>
        public static int GetBoosterAmount(int index)
        {
            return LoadGameData(boosterKey + index, 0);
        }

        public static void AddBoosterAmount(int index, int addition)
        {
            SaveBoosterData(index, GetBoosterAmount(index) + addition);
        }

        public static void SaveBoosterData(int index, int boosterAmount)
        {
            SaveGameData(boosterAmount, boosterKey + index);
            FireCurrencyChangedSignal(CurrencyEnum.BOOSTER);
        }
        
        // boosterUnlock
        private static string boosterUnlockKey = "PlayerGameBoosterUnlock";

        public static bool GetBoosterUnlock(int index)
        {
            return LoadGameData(boosterUnlockKey + index, false);
        }

        public static void SaveBoosterUnlockData(int index, bool boosterUnlock)
        {
            SaveGameData(boosterUnlock, boosterUnlockKey + index);
            FireCurrencyChangedSignal(CurrencyEnum.BOOSTER);
        }
        
        /// <summary>
        /// Stripe area, random stripe area and double flying map to unlock indexes 0, 1 and 2;
        /// shovel uses its own flag, and any other type counts as locked.
        /// </summary>
        public static bool IsBoosterUnlock(BoosterType boosterType)
        {
            switch (boosterType)
            {
                case BoosterType.STRIPE_AREA:
                    return GetBoosterUnlock(0);
                case BoosterType.STRIPE_AREA_RANDOM:
                    return GetBoosterUnlock(1);
                case BoosterType.DOUBLE_FLYING:
                    return GetBoosterUnlock(2);
                case BoosterType.SHOVEL:
                    return shovelUnlock;
                default:
                    return false;
            }
        }

        // tutorialClear
        private static string tutorialClearKey = "TutorClear";

        /// <summary>
        /// The sequence name is appended to the key, so each tutorial has its own flag, defaulting
        /// to false.
        /// </summary>
        public static bool IsTutorialClear(string tutorialSequenceName)
        {
            return LoadGameData(tutorialClearKey + tutorialSequenceName, false);
        }

        public static void ClearTutorial(string tutorialSequenceName)
        {
            SaveTutorialClear(tutorialSequenceName, true);
        }
        
        public static void UnClearTutorial(string tutorialSequenceName)
        {
            SaveTutorialClear(tutorialSequenceName, false);
        }

        public static void SaveTutorialClear(string tutorialSequenceName, bool clear)
        {
            SaveGameData(clear, tutorialClearKey + tutorialSequenceName);
        }

        // active quest
        private static string activeQuestKey = "PlayerGameQuestActive";

        // finished quest id
        private static string finishedQuestKey = "PlayerGameQuestFinished";
        
        // previous quest id
        private static string previousQuestIdKey = "PlayerGameQuestPreviousQuest";

        // purchased decorations
        private static readonly string PurchasedDecorationsKey = "PurchasedDecorations";
        private static HashSet<string> purchasedDecorations;
        /// <summary>
        /// Loaded once with ES2's default settings, not NewSettings or LegacySettings, then cached;
        /// changes to the returned set stay in memory until SavePurchasedDecoration writes it.
        /// </summary>
        public static HashSet<string> PurchasedDecorations
        {
            get
            {
                if (purchasedDecorations == null)
                {
                    if (ES2.Exists(PurchasedDecorationsKey))
                    {
                        purchasedDecorations = ES2.LoadHashSet<string>(PurchasedDecorationsKey);
                    }
                    else
                    {
                        purchasedDecorations = new HashSet<string>();
                    }
                }
                return purchasedDecorations;
            }
        }

        public static void SavePurchasedDecoration(string environmentId, string variationId)
        {
            // Entries join both ids with a hyphen: environment "forest" and variation "2" give
            // "forest-2".
            var postfix = $"{environmentId}-{variationId}";
            if (IsDecorationPurchased(environmentId, variationId))
            {
                Debug.LogWarning("Decoration already purchased");
                return;
            }
            PurchasedDecorations.Add(postfix);

            // Saves the backing field directly; it is non-null here because IsDecorationPurchased
            // has already gone through the loading property.
            ES2.Save(purchasedDecorations, PurchasedDecorationsKey);
        }
        
        public static bool IsDecorationPurchased(string environmentId, string variationId)
        {
            var postfix = $"{environmentId}-{variationId}";
            return PurchasedDecorations.Contains(postfix);
        }

        // owned decorations
        private static readonly string DecorationsKey = "Decorations";
        private static Dictionary<string, int> decorationsIndexes;
        public static Dictionary<string, int> DecorationsIndexes
        {
            get
            {
                if (decorationsIndexes == null)
                {
                    if (ES2.Exists(DecorationsKey))
                    {
                        decorationsIndexes = ES2.LoadDictionary<string, int>(DecorationsKey);
                    }
                    else
                    {
                        decorationsIndexes = new Dictionary<string, int>();
                    }
                }
                return decorationsIndexes;
            }
        }

        /// <summary>
        /// A missing quest id gets 0 in the cached dictionary and a warning; that entry is
        /// persisted only by a later SaveDecorationIndex, which writes the whole dictionary.
        /// </summary>
        public static int GetDecorationIndex(string questId)
        {
            if (!DecorationsIndexes.ContainsKey(questId))
            {
                DecorationsIndexes[questId] = 0;
                Debug.LogWarning($"Decoration index for {questId} not found");
            }
            return DecorationsIndexes[questId];
        }

        public static void SaveDecorationIndex(string questId, int index)
        {
            if (DecorationsIndexes.ContainsKey(questId))
            {
                DecorationsIndexes[questId] = index;
            }
            else
            {
                DecorationsIndexes.Add(questId, index);
            }
            ES2.Save(DecorationsIndexes, DecorationsKey);
        }
        
        private static readonly string OwnedDecorationsKey = "OwnedDecorations";
        
        // saved tutorials clear
        public const string TutorialsDoneSaveKey = "TutorialsDone";

        private static List<string> tutorialsDoneKeys;
        /// <summary>
        /// Loaded once on first access and cached; this class never writes it back.
        /// </summary>
        public static List<string> TutorialsDoneKeys
        {
            get
            {
                if (tutorialsDoneKeys == null) 
                    tutorialsDoneKeys = ES2.Exists(TutorialsDoneSaveKey) ? ES2.LoadList<string>(TutorialsDoneSaveKey) : new List<string>();

                return tutorialsDoneKeys;
            }
        }

        // area progress
        public const string AreaProgressIndexKey = "AreaProgressIndex";

        private static int currentAreaProgressIndex;
        /// <summary>
        /// The getter reloads from storage whenever a value exists and saves it straight back; with
        /// nothing stored it returns the field, which stays 0 until the setter runs.
        /// </summary>
        public static int CurrentAreaProgressIndex
        {
            get
            {
                if (ES2.Exists(AreaProgressIndexKey))
                {
                    currentAreaProgressIndex = ES2.Load<int>(AreaProgressIndexKey);
                    ES2.Save(currentAreaProgressIndex, AreaProgressIndexKey);
                }

                return currentAreaProgressIndex;
            }
            set
            {
                currentAreaProgressIndex = value;
                ES2.Save(currentAreaProgressIndex, AreaProgressIndexKey);
            }
        }

        // everBuyStarterPack
        private static string everBuyStarterPackKey = "PlayerIAPEverBuyStarterPack";

        public static bool everBuyStarterPack
        {
            get => LoadGameData(everBuyStarterPackKey, false);
            set => SaveEverBuyStarterPack(value);
        }

        public static void SaveEverBuyStarterPack(bool everBuy) => SaveGameData(everBuy, everBuyStarterPackKey);
    }
}
