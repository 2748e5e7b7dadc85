/*
 * Holds one shared set of debug-panel options. Its properties store values a developer edits, and
 * its parameterless command methods read those values when invoked and pass them to game systems,
 * mostly SRDebuggerCheatMediator.Instance and in a few places GameRule, GameController or the
 * cinematic deserializer. A value must therefore be set before its command is run, and several
 * commands share one value. The nested attributes and System.ComponentModel's Category only attach
 * labels, ranges, steps and sort priorities to members; nothing in this class reads them. All
 * callers reach the same instance through Current.
 */
using System;
using System.ComponentModel;
using System.Linq;
using Slate;
using Fentaza.Dreamscapes;
using Fentaza.Dreamscapes.UI;
using Fentaza.Dreamscapes.Environment;
using Fentaza.Dreamscapes.Environment.Cinematic;

/// <summary>
/// Carries the options instance that changed and the changed member's name as a plain string; it is
/// the handler type of PropertyChanged.
/// </summary>
public delegate void SROptionsPropertyChanged(SROptions sender, string propertyName);

/// <summary>
/// Members are grouped by Category: "... Variables" categories hold the editable inputs and the
/// matching category holds the commands that consume them.
/// </summary>
public class SROptions
{
    /// <summary>
    /// The one quest ID that PlayCinematic uses both to find the cinematic data and to name the
    /// deserialized cutscene.
    /// </summary>
    private const string testQuestID = "A01-D01-06";

    /// <summary>
    /// Raised only through OnPropertyChanged; with no subscribers nothing happens.
    /// </summary>
    public event SROptionsPropertyChanged PropertyChanged;

    #region Defines

    /// <summary>
    /// Stores a Min and Max as doubles for a property; the attribute does not clamp anything, so
    /// the property can still hold values outside the range.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class NumberRangeAttribute : Attribute
    {
        public readonly double Max;
        public readonly double Min;

        public NumberRangeAttribute(double min, double max)
        {
            Min = min;
            Max = max;
        }
    }

    /// <summary>
    /// Stores the step size, as a double, for a numeric property; the property itself accepts any
    /// value.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class IncrementAttribute : Attribute
    {
        public readonly double Increment;

        public IncrementAttribute(double increment)
        {
            Increment = increment;
        }
    }

    /// <summary>
    /// Stores an integer priority for methods and properties; values are not unique, as
    /// AddGoalMethod and SetGoalMethod both use 3.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property)]
    public sealed class SortAttribute : Attribute
    {
        public readonly int SortPriority;

        public SortAttribute(int priority)
        {
            SortPriority = priority;
        }
    }

    /// <summary>
    /// Because this nested type is found before names imported by using directives, every
    /// [DisplayName] in this class binds here rather than to System.ComponentModel's attribute of
    /// the same name.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property)]
    public sealed class DisplayNameAttribute : Attribute
    {
        public readonly string Name;

        public DisplayNameAttribute(string name)
        {
            Name = name;
        }
    }

    #endregion


    #region Audio

    // --- Defines ---
    [Category("Audio")]
    [DisplayName("VO Audio Variant")]
    [NumberRange(0, 100)]
    public int VOAudioVariant { get; set; }

    // --- Commands ---
    [Category("Audio")]
    [DisplayName("Change VO Audio Variant")]
    public void ChangeAudioEffectVariant()
    {
        // Passes the variant as currently set; the 0 to 100 range above is only metadata, so
        // values outside it are passed on unchanged.
        VOAudioEffectPlayer.ChangeVariant(VOAudioVariant);
    }

    #endregion
    
    #region Booster
    
    // --- Defines ---
    [Category("Booster Variables")]
    [DisplayName("Magic Wand")]
    public int AddShovel
    {
        get { return _addShovel; }
        set { _addShovel = value; }
    }
    /// <summary>
    /// Public backing field; commands read either the field or the property, which give the same
    /// value because the accessors only get and set it.
    /// </summary>
    public int _addShovel;

    [Category("Booster Variables")]
    [DisplayName("Shovel Stripe")]
    public int AddShovelStripe
    {
        get { return _addShovelStripe; }
        set { _addShovelStripe = value; }
    }
    public int _addShovelStripe;

    [Category("Booster Variables")]
    [DisplayName("Shovel Area")]
    public int AddShovelArea
    {
        get { return _addShovelArea; }
        set { _addShovelArea = value; }
    }
    public int _addShovelArea;

    [Category("Booster Variables")]
    [DisplayName("Booster Amount")]
    public int AddBooster
    {
        get { return _addBooster; }
        set { _addBooster = value; }
    }
    public int _addBooster;
    
    // --- Commands ---
    [Category("Booster")]
    [DisplayName("Unlock All Boosters")]
    public void UnlockAllBoosters()
    {
        // This null check recurs in most commands: when no mediator instance exists, the command
        // does nothing and reports nothing.
        if(SRDebuggerCheatMediator.Instance != null)
        {
            SRDebuggerCheatMediator.Instance.UnlockAllBooster();
        }
    }

    [Category("Booster")]
    [DisplayName("Add Magic Wand")]
    public void AddShovelMethod()
    {    
        if(SRDebuggerCheatMediator.Instance != null)
        {
            // The booster type comes from the enum value, not the display label: the "Magic Wand"
            // entry sends BoosterType.SHOVEL with the amount held in _addShovel.
            SRDebuggerCheatMediator.Instance.AddShovelMethod(BoosterType.SHOVEL, _addShovel);
        }
    }

    [Category("Booster")]
    [DisplayName("Add Shovel Stripe")]
    public void AddShovelStripeMethod()
    {
        if(SRDebuggerCheatMediator.Instance != null)
        {
            SRDebuggerCheatMediator.Instance.AddShovelMethod(BoosterType.SHOVEL_STRIPE, _addShovelStripe);
        }
    }

    [Category("Booster")]
    [DisplayName("Add Shovel Area")]
    public void AddShovelAreaMethod()
    {
        if(SRDebuggerCheatMediator.Instance != null)
        {
            SRDebuggerCheatMediator.Instance.AddShovelMethod(BoosterType.SHOVEL_AREA, _addShovelArea);
        }
    }

    [Category("Booster")]
    [DisplayName("Add Rainbow")]
    public void AddRainbowMethod()
    {
        if(SRDebuggerCheatMediator.Instance != null)
        {
            // Rainbow, STRIPE_AREA and DOUBLE_FLYING all take their amount from the single
            // _addBooster field, so one "Booster Amount" value applies to whichever of the three
            // commands is run.
            SRDebuggerCheatMediator.Instance.AddBoosterMethod(BoosterType.RAINBOW, _addBooster);
        }
    }

    [Category("Booster")]
    [DisplayName("Add Wizard Musician")]
    public void AddStripeAreaMethod()
    {
        if(SRDebuggerCheatMediator.Instance != null)
        {
            SRDebuggerCheatMediator.Instance.AddBoosterMethod(BoosterType.STRIPE_AREA, _addBooster);
        }
    }

    [Category("Booster")]
    [DisplayName("Add Double Archer")]
    public void AddDoubleFlyingMethod()
    {
        if(SRDebuggerCheatMediator.Instance != null)
        {
            SRDebuggerCheatMediator.Instance.AddBoosterMethod(BoosterType.DOUBLE_FLYING, _addBooster);
        }
    }
    #endregion
    
    #region Cheat
    // --- Defines ---
    [Category("Cheat Variables")]
    [DisplayName("Level")]
    public int Level
    {
        get { return _level; }
        set { _level = value; }
    }
    /// <summary>
    /// Starts at 1 and feeds two commands: SetLevel uses it alone, and SetPeriodicChallengeLevel
    /// pairs it with PCID.
    /// </summary>
    public int _level = 1;

    [Category("Cheat Variables")]
    [DisplayName("Periodic Challenge ID")]
    public string PCID
    {
        get { return _pcID; }
        set { _pcID = value; }
    }
    /// <summary>
    /// No initializer, so it is null until a value is entered; SetPeriodicChallengeLevel passes it
    /// on as it is.
    /// </summary>
    public string _pcID;

    [Category("Cheat Variables")]
    [DisplayName("Coin")]
    [Increment(100000)]
    public int AddCoin
    {
        get { return _addCoin; }
        set { _addCoin = value; }
    }
    /// <summary>
    /// Starts at 0, so AddCoinMethod passes 0 until a value is entered; the Increment attribute
    /// only records a 100000 step.
    /// </summary>
    public int _addCoin;

    [Category("Cheat Variables")]
    [DisplayName("Life")]
    public int AddLife
    {
        get { return _addLife; }
        set { _addLife = value; }
    }
    /// <summary>
    /// Default of 5 is what AddLifeMethod sends if the value is never edited.
    /// </summary>
    public int _addLife = 5;

    [Category("Cheat Variables")]
    [DisplayName("Dust")]
    public int AddDust
    {
        get { return _addDust; }
        set { _addDust = value; }
    }
    public int _addDust = 1;

    [Category("Cheat Variables")]
    [DisplayName("Area")]
    public int Area
    {
        get { return _area; }
        set { _area = value; }
    }
    public int _area = 1;

    [Category("Unlimited Life (UL)")]
    [DisplayName("Hour")]
    [Sort(1)]
    public int UnlimitedLifeHour
    {
        get { return _unlimitedLifeHour; }
        set { _unlimitedLifeHour = value; }
    }
    /// <summary>
    /// Hour, minute and second are kept as separate integers with defaults 1, 0 and 0, so an
    /// unedited AddUnlimitedLife call sends one hour.
    /// </summary>
    public int _unlimitedLifeHour = 1;
    
    [Category("Unlimited Life (UL)")]
    [DisplayName("Minute")]
    [Sort(2)]
    public int UnlimitedLifeMinute
    {
        get { return _unlimitedLifeMinute; }
        set { _unlimitedLifeMinute = value; }
    }
    public int _unlimitedLifeMinute;

    [Category("Unlimited Life (UL)")]
    [DisplayName("Second")]
    [Sort(3)]
    public int UnlimitedLifeSecond
    {
        get { return _unlimitedLifeSecond; }
        set { _unlimitedLifeSecond = value; }
    }
    public int _unlimitedLifeSecond;
    
    // --- Commands ---
    [Category("Cheat")]
    [DisplayName("Set Level")]
    public void SetLevel()
    {
        if(SRDebuggerCheatMediator.Instance != null)
        {
            SRDebuggerCheatMediator.Instance.SetLevel(_level);
        }
    }
    
    [Category("Cheat")]
    [DisplayName("Add Coin")]
    public void AddCoinMethod()
    {
        if (SRDebuggerCheatMediator.Instance != null)
        {
            SRDebuggerCheatMediator.Instance.AddCoinMethod(_addCoin);
        }
    }
    
    [Category("Cheat")]
    [DisplayName("Add Life")]
    public void AddLifeMethod()
    {
        if (SRDebuggerCheatMediator.Instance != null)
        {
            SRDebuggerCheatMediator.Instance.AddLifeMethod(_addLife);
        }
    }

    [Category("Cheat")]
    [DisplayName("Add Dust")]
    public void AddDustMethod()
    {
        if (SRDebuggerCheatMediator.Instance != null)
        {
            SRDebuggerCheatMediator.Instance.AddDustMethod(AddDust);
        }
    }

    [Category("Cheat")]
    [DisplayName("Set Area")]
    public void SetAreaMethod()
    {
        if (SRDebuggerCheatMediator.Instance != null)
        {
            SRDebuggerCheatMediator.Instance.SetArea(Area);
        }
    }

    [Category("Cheat")]
    [DisplayName("Add Unlimited Life")]
    public void AddUnlimitedLife()
    {
        if (SRDebuggerCheatMediator.Instance != null)
        {
            // The three parts are passed as entered, without combining them into one duration or
            // checking their ranges here, so a minute value of 90 reaches the mediator as 90.
            SRDebuggerCheatMediator.Instance.AddUnlimitedLifeTime(UnlimitedLifeHour, UnlimitedLifeMinute, UnlimitedLifeSecond);
        }
    }

    [Category("Cheat")]
    [DisplayName("Set Periodic Challenge Level")]
    public void SetPeriodicChallengeLevel()
    {
        if(SRDebuggerCheatMediator.Instance != null)
        {
            // Uses the same Level value as SetLevel, so setting a level for one command changes
            // what the other sends.
            SRDebuggerCheatMediator.Instance.SetPCLevel(PCID, Level);
        }
    }
    #endregion

    #region Daily Deal
    [Category("Daily Deal")]
    [DisplayName("Custom Get Daily Deal")]
    [Sort(4)]
    public void CustomGetDailyDeal()
    {
        if (SRDebuggerCheatMediator.Instance != null)
        {
            SRDebuggerCheatMediator.Instance.GetCustomDailyDeal();
        }
    }

    [Category("Daily Deal")]
    [DisplayName("Normal Get Daily Deal")]
    public void GetDailyDeal()
    {
        if (SRDebuggerCheatMediator.Instance != null)
        {
            SRDebuggerCheatMediator.Instance.GetDailyDeal();
        }
    }
    #endregion

    #region Daily Reward

    [Category("Daily Reward")]
    [DisplayName("Date")]
    [Sort(1)]
    public int DailyRewardClaimDate { get; set; }

    [Category("Daily Reward")]
    [DisplayName("Month")]
    [Sort(2)]
    public int DailyRewardClaimMonth { get; set; }

    [Category("Daily Reward")]
    [DisplayName("Year")]
    [Sort(3)]
    public int DailyRewardClaimYear { get; set; }

    [Category("Daily Reward")]
    [DisplayName("Custom Claim Daily Reward")]
    [Sort(4)]
    public void CustomClaimReward()
    {
        if (SRDebuggerCheatMediator.Instance != null)
        {
            // Pads year to four digits and month and day to two: year 5, month 3, day 7 gives
            // "0005-03-07". Padding never truncates, so a five-digit year stays five digits, and
            // values such as month 13 pass through unchanged.
            string date = string.Format("{0:0000}-{1:00}-{2:00}", DailyRewardClaimYear, DailyRewardClaimMonth, DailyRewardClaimDate);
            SRDebuggerCheatMediator.Instance.CustomClaimDailyReward(date);
        }
    }

    [Category("Daily Reward")]
    [DisplayName("Normal Claim Daily Reward")]
    public void NormalClaimReward()
    {
        if (SRDebuggerCheatMediator.Instance != null){
            SRDebuggerCheatMediator.Instance.ClaimDailyReward();
        }
    }
    #endregion
    
    #region Debug

    [Category("Debug Variables")]
    [DisplayName("UI State")]
    public EnumState UIName { get; set; }

    [Category("Debug")]
    [DisplayName("Toggle FPS Counter")]
    public void ToggleFPSCounter()
    {
        if (SRDebuggerCheatMediator.Instance != null)
        {
            SRDebuggerCheatMediator.Instance.ToggleFPSCounter();
        }
    }

    [Category("Debug")]
    [DisplayName("Print Game State")]
    public void PrintGameState()
    {
        if(GameController.Instance != null)
        {
            // Writes the current game state to the Unity console with a fixed prefix; nothing is
            // logged when there is no GameController instance.
            UnityEngine.Debug.Log("GAMESTATE PRINT : " + GameController.Instance.currentGameState);
        }
    }

    [Category("Debug")]
    [DisplayName("Toggle Canvas Analytics")]
    public void ToggleCanvasAnalytics()
    {
        if(SRDebuggerCheatMediator.Instance != null)
        {
            SRDebuggerCheatMediator.Instance.ToggleCanvasAnalytics();
        }
    }

    [Category("Debug")]
    [DisplayName("Show UI")]
    public void ShowUI()
    {
        if(SRDebuggerCheatMediator.Instance != null)
        {
            SRDebuggerCheatMediator.Instance.ShowUI(UIName);
        }
    }

    [Category("Debug")]
    [DisplayName("Hide UI")]
    public void HideUI()
    {
        if(SRDebuggerCheatMediator.Instance != null)
        {
            SRDebuggerCheatMediator.Instance.HideUI(UIName);
        }
    }

    [Category("Debug")]
    [DisplayName("DEBUG REWARD ADS")]
    public void DebugRewardAds(){
        if (SRDebuggerCheatMediator.Instance != null){
            SRDebuggerCheatMediator.Instance.DebugRewardAds();
        }
    }

    [Category("Debug")]
    [DisplayName("Reset Last Loadout Ads Time")]
    public void ResetLastLoadoutAds()
    {
        if (SRDebuggerCheatMediator.Instance != null)
        {
            SRDebuggerCheatMediator.Instance.ResetLastLoadoutAds();
        }
    }

    #endregion

    #region Environment

    [Category("Environment")]
    [DisplayName("Generator Limit")]
    public int GeneratorLimit{
        get{ return _generatorLimit; }
        set{ _generatorLimit = value; }
    }
    /// <summary>
    /// Default of 3; it is passed as the last argument of DeserialzeCutscene each time
    /// PlayCinematic runs.
    /// </summary>
    public int _generatorLimit = 3;

    [Category("Environment")]
    [DisplayName("Play Env Cinematic")]
    public void PlayCinematic()
    {
        // Takes the first active EnvironmentMap Unity finds in the loaded scenes; the result is
        // given to the decoration finder below, which needs it when it looks up objects.
        EnvironmentMap currentEnv = UnityEngine.Object.FindObjectOfType<EnvironmentMap>();

        var cins = DatabaseReference.Instance.environmentCinematicDatabase;

        // The cinematic is chosen only by the fixed testQuestID, not by any editable option.
        SerializedCinematicData data = cins.GetCinematicByQuestId(testQuestID);

        // The callback runs when deserialization hands back the built Cutscene and starts it with
        // Play; the finder lets the deserializer resolve decoration GUIDs to objects in the
        // current map.
        CinematicDeserializer.DeserialzeCutscene(testQuestID, data, new DebuggerDecorationObjectFinder(currentEnv), 
                                                 (Cutscene obj) =>                                   
        {
            obj.Play();
        },
        GeneratorLimit);
    }

    /// <summary>
    /// Adapts an EnvironmentMap to IDecorationObjectFinder by searching its DecorationObjects list;
    /// it holds the map passed in and does no caching.
    /// </summary>
    internal class DebuggerDecorationObjectFinder : IDecorationObjectFinder
    {
        EnvironmentMap mapdata;

        public DebuggerDecorationObjectFinder(EnvironmentMap mapdata)
        {
            this.mapdata = mapdata;
        }

        public UnityEngine.GameObject GetGameObjectByGUID(string guid)
        {
            // Linear search that returns the first decoration whose ID equals guid; the guid is
            // expected to match a decoration in the map.
            return mapdata.DecorationObjects.FirstOrDefault(x => x.ID == guid).gameObject;
        }
    }

    #endregion

    #region Match 3

    // --- Defines ---
    [Category("Match 3 Variables")]
    [DisplayName("Move Limit")]
    public int AddMove
    {
        get { return _addMove; }
        set { _addMove = value; }
    }
    /// <summary>
    /// Single value used by both AddMoveMethod and SetMoveMethod: one adds it, the other assigns
    /// it.
    /// </summary>
    public int _addMove = 1;

    [Category("Match 3 Variables")]
    [DisplayName("Goal Amount")]
    public int AddGoal
    {
        get { return _addGoal; }
        set { _addGoal = value; }
    }
    public int _addGoal = 1;

    [Category("Match 3 Variables")]
    [DisplayName("Win Streak")]
    public int WinStreakCount
    {
        get { return _winStreakCount; }
        set { _winStreakCount = value; }
    }
    public int _winStreakCount = 1;

    [Category("Match 3 Variables")]
    [DisplayName("Lose Streak")]
    public int LoseStreakCount
    {
        get { return _loseStreakCount; }
        set { _loseStreakCount = value; }
    }
    public int _loseStreakCount = 1;

    [Category("Match 3 Variables")]
    [DisplayName("Win Level")]
    public int WinLevelCount
    {
        get { return _winLevelCount; }
        set { _winLevelCount = value; }
    }
    public int _winLevelCount = 1;

    // --- Commands ---
    [Category("Match 3")]
    [DisplayName("Add Move")]
    [Sort(4)]
    public void AddMoveMethod()
    {
        if(GameRule.Instance != null)
        {
            // Adds rather than replaces: with currentProgress at 10 and AddMove at 1, it becomes
            // 11.
            GameRule.Instance.currentProgress += this.AddMove;
        }
    }

    [Category("Match 3")]
    [DisplayName("Set Move")]
    [Sort(5)]
    public void SetMoveMethod()
    {
        if (GameRule.Instance != null)
        {
            // Replaces the value: with currentProgress at 10 and AddMove at 1, it becomes 1.
            GameRule.Instance.currentProgress = this.AddMove;
        }
    }

    [Category("Match 3")]
    [DisplayName("Add Goal")]
    [Sort(3)]
    public void AddGoalMethod()
    {
        // Unlike the commands above, the goal, reshuffle and streak commands call the mediator
        // without a null check, so they require a mediator instance to exist.
        SRDebuggerCheatMediator.Instance.AddGoalMethod(AddGoal);
    }

    [Category("Match 3")]
    [DisplayName("Set Goal")]
    [Sort(3)]
    public void SetGoalMethod()
    {
        SRDebuggerCheatMediator.Instance.SetGoalMethod(AddGoal);
    }

    [Category("Match 3")]
    [DisplayName("Win Match")]
    [Sort(1)]
    public void WinMatch()
    {
        if(GameController.Instance != null)
        {
            // Requests the win state straight from GameController instead of going through the
            // mediator; nothing happens if there is no controller.
            GameController.Instance.ChangeGameState(GameState.ON_WIN);
        }
    }
    
    [Category("Match 3")]
    [DisplayName("Reshuffle")]
    [Sort(6)]
    public void Reshuffle()
    {
        SRDebuggerCheatMediator.Instance.ReshuffleMatchThree();
    }

    [Category("Match 3")]
    [DisplayName("Set Win Streak")]
    [Sort(2)]
    public void SetWinStreak()
    {
        SRDebuggerCheatMediator.Instance.SetWinStreak(WinStreakCount);
    }

    [Category("Match 3")]
    [DisplayName("Set Lose Streak")]
    [Sort(8)]
    public void SetLoseStreak()
    {
        SRDebuggerCheatMediator.Instance.SetLoseStreakCount(LoseStreakCount);
    }

    [Category("Match 3")]
    [DisplayName("Set Win Level Count (Gown)")]
    [Sort(7)]
    public void SetWinLevelCount()
    {
        SRDebuggerCheatMediator.Instance.SetWinLevelCount(WinLevelCount);
    }

    #endregion

    #region Quest

    // --- Defines ---
    [Category("Quest")]
    [DisplayName("Quest ID")]
    public string QuestId { get; set; }

    // --- Commands ---
    [Category("Quest")]
    [DisplayName("Add Quest")]
    public void AddQuest()
    {
        if(SRDebuggerCheatMediator.Instance != null)
        {
            SRDebuggerCheatMediator.Instance.AddQuest(QuestId);
        }
    }

    #endregion

    #region Segmented Offer
    [Category("Segmented Offer")]
    [Sort(0)]
    public void ResetLastShownOfferTimer()
    {
        // The Segmented Offer commands have no DisplayName and call the mediator without a null
        // check, so they require a mediator instance.
        SRDebuggerCheatMediator.Instance.ResetLastShownOfferTimer();
    }

    [Category("Segmented Offer")]
    [Sort(1)]
    public void RemoveCurrentActiveOffer()
    {
        SRDebuggerCheatMediator.Instance.RemoveCurrentActiveOffer();
    }

    [Category("Segmented Offer")]
    [Sort(2)]
    public void RemoveOnlineOffer()
    {
        SRDebuggerCheatMediator.Instance.RemoveOnlineOffer();
    }

    [Category("Segmented Offer")]
    [Sort(3)]
    public int SumIapTransaction
    {
        get { return _sumIapTransaction; }
        set { _sumIapTransaction = value; }
    }
    /// <summary>
    /// Starts at 0; SetSumIapTransaction passes it on as a total to set, not an amount to add.
    /// </summary>
    public int _sumIapTransaction;

    [Category("Segmented Offer")]
    [Sort(4)]
    public void SetSumIapTransaction()
    {
        SRDebuggerCheatMediator.Instance.SetSumIapTransaction(SumIapTransaction);
    }

    [Category("Segmented Offer")]
    [Sort(5)]
    public int IapBuyCount
    {
        get { return _iapBuyCount; }
        set { _iapBuyCount = value; }
    }
    /// <summary>
    /// Starts at 0 and is sent as is by SetIapBuyCount.
    /// </summary>
    public int _iapBuyCount;

    [Category("Segmented Offer")]
    [Sort(6)]
    public void SetIapBuyCount()
    {
        SRDebuggerCheatMediator.Instance.SetIapBuyCount(IapBuyCount);
    }

    [Category("Segmented Offer")]
    [Sort(7)]
    public void ResetShowedOfferHistory()
    {
        SRDebuggerCheatMediator.Instance.ResetShowedOfferHistory();
    }

    [Category("Segmented Offer")]
    [Sort(8)]
    public void ResetRejectedOfferHistory()
    {
        SRDebuggerCheatMediator.Instance.ResetRejectedOfferHistory();
    }

    [Category("Segmented Offer")]
    [Sort(9)]
    public void ResetBoughtOfferHistory()
    {
        SRDebuggerCheatMediator.Instance.ResetBoughtOfferHistory();
    }

    [Category("Segmented Offer")]
    [Sort(10)]
    public void CreateDummyOnlineOfferBundle()
    {
        SRDebuggerCheatMediator.Instance.CreateDummyOnlineOfferBundle();
    }

    [Category("Segmented Offer")]
    [Sort(11)]
    public void RejectCurrentOffer()
    {
        SRDebuggerCheatMediator.Instance.RejectCurrentOffer();
    }
    #endregion

    #region Service

    // --- Define ---
    [Category("Service Variables")]
    [DisplayName("Language Target")]
    public LocalizationLang LanguageTarget
    {
        get { return _languageTarget;}
        set { _languageTarget = value; }
    }

    /// <summary>
    /// Private, with no initializer, so it holds the enum's zero value until a language is chosen
    /// for ChangeLanguage.
    /// </summary>
    LocalizationLang _languageTarget;

    // --- Commands ---
    [Category("Service")]
    [DisplayName("Save To Cloud")]
    public void SaveToCloud()
    {
        if(SRDebuggerCheatMediator.Instance != null)
        {
            SRDebuggerCheatMediator.Instance.SaveToCloud();
        }
    }

    [Category("Service")]
    [DisplayName("Test Push All Notifications")]
	public void TestPushAllNotifications(){
        if(SRDebuggerCheatMediator.Instance != null){
            SRDebuggerCheatMediator.Instance.PushAllNotifications();
        }
	}

	[Category("Service")]
	[DisplayName("Test Clear All Notifications")]
	public void TestClearAllNotifications(){
		if(SRDebuggerCheatMediator.Instance != null){
            SRDebuggerCheatMediator.Instance.ClearNotifications();
		}
	}

    [Category("Service")]
    [DisplayName("Revive Reward Ads Widget")]
    public void ReviveRewardAdsWidget()
    {
        if(SRDebuggerCheatMediator.Instance != null)
        {
            SRDebuggerCheatMediator.Instance.ReviveRewardAdsWidget();
        }
    }

    [Category("Service")]
    [DisplayName("Show Forced Ads")]
    public void ShowForcedAds()
    {
        if(SRDebuggerCheatMediator.Instance != null)
        {
            SRDebuggerCheatMediator.Instance.ShowForcedAds();
        }
    }


    [Category("Service")]
    [DisplayName("Set Periodic Challenge Expired")]
    public void SetPeriodicChallengeExpired()
    {
        if (SRDebuggerCheatMediator.Instance != null)
        {
            SRDebuggerCheatMediator.Instance.SetPeriodicChallengeExpired();
        }
    }

    [Category("Service")]
    [DisplayName("Change Language")]
    public void ChangeLanguage()
    {
        if(SRDebuggerCheatMediator.Instance != null)
        {
            SRDebuggerCheatMediator.Instance.ChangeLanguage(LanguageTarget);
        }
    }

    #endregion

    #region Social

    [Category("Social")]
    [Sort(0)]
    public void ResetAskLifeFriendList()
    {
        // Social resets, like the Segmented Offer commands, call the mediator without a null
        // check, so they require a mediator instance.
        SRDebuggerCheatMediator.Instance.ResetAskLifeFriendList();
    }

    [Category("Social")]
    [Sort(1)]
    public void ResetSendLifeFriendList()
    {
        SRDebuggerCheatMediator.Instance.ResetSendLifeFriendList();
    }

    [Category("Social")]
    [Sort(2)]
    public void ResetLastAskLifeTime()
    {
        SRDebuggerCheatMediator.Instance.ResetLastAskLifeTime();
    }

    [Category("Social")]
    [Sort(3)]
    public void ResetLastSendLifeTime()
    {
        SRDebuggerCheatMediator.Instance.ResetLastSendLifeTime();
    }

	#endregion

    #region Methods

    /// <summary>
    /// The only place PropertyChanged is raised; the property setters in this class only assign
    /// their fields and do not call it, so editing them raises no event.
    /// </summary>
    public void OnPropertyChanged(string propertyName)
    {
        if (PropertyChanged != null)
            PropertyChanged(this, propertyName);
    }

    public static SROptions Current
    {
        get { return _current; }
    }
    
    /// <summary>
    /// Created once when the type is initialized and never replaced, so every user of Current
    /// shares the same values between commands.
    /// </summary>
    static readonly SROptions _current = new SROptions();

    #endregion
}
