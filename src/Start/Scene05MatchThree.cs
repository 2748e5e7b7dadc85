// Composition of the 05-Match-Three scene (as its .unity file and prefabs would hold it): SceneContext with the match-three
// installers, the main camera framing the board, the tile controller, solution tracker, pools and other scene helpers,
// EventSystem; the grid, tile, bomb and explosion prefabs the level and tile data point at, and the match-three windows
// laid out by UISettings (in-game moves/goals with the goal introduction, the currency header, the level-complete result).
using Fentaza.Dreamscapes;
using Fentaza.Dreamscapes.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Zenject;
using static Compose;

public static class Scene05MatchThree
{
    /// <summary>
    /// One path serves three uses: registering the pop factory, the default goal object's
    /// popObjectPrefab and GoalObjectPool's prefab, so changing it here keeps all three aligned.
    /// </summary>
    const string GoalObjectPopPrefab = "Prefabs/MatchThree/GoalObjectPop";

    /// <summary>
    /// Registers every prefab factory under its path, then the scene builder. Build and the
    /// builders below load several of these through Resources.Load with the same literal paths, so
    /// a path renamed in one place must be renamed in the others.
    /// </summary>
    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
    static void Register()
    {
        EngineHost.RegisterPrefab("Prefabs/MatchThree/Grid", () => BuildGrid<GridTile>("Grid"));
        EngineHost.RegisterPrefab("Prefabs/MatchThree/Tile", () => BuildTile<Tile>("Tile"));
        EngineHost.RegisterPrefab("Prefabs/MatchThree/StripeExplosive", () => BuildTile<StripeExplosiveTile>("StripeExplosive"));
        EngineHost.RegisterPrefab("Prefabs/MatchThree/Explosive", () => BuildTile<ExplosiveTile>("Explosive"));
        EngineHost.RegisterPrefab("Prefabs/MatchThree/ExplosiveIdleEffect", () => new GameObject("ExplosiveIdleEffect"));
        // Effects that go through a pool get a DynamicPoolObject via Pooled, while
        // ExplosiveIdleEffect and WindowGroup are plain empty objects.
        EngineHost.RegisterPrefab("Prefabs/MatchThree/ChangeBombEffect", () => Pooled(new GameObject("ChangeBombEffect")));
        EngineHost.RegisterPrefab("Prefabs/MatchThree/BonusBombParticle", BuildBonusBombParticle);
        EngineHost.RegisterPrefab("Prefabs/MatchThree/Effect", () => Pooled(new GameObject("Effect")));
        EngineHost.RegisterPrefab("Prefabs/MatchThree/StripeSweep", BuildStripeSweep);
        EngineHost.RegisterPrefab("Prefabs/MatchThree/StripeRadius", BuildStripeController);
        EngineHost.RegisterPrefab("Prefabs/MatchThree/AreaRadius", () => Radius<AreaBombRadius>("AreaRadius"));
        EngineHost.RegisterPrefab("Prefabs/MatchThree/FlyingRocket", BuildFlyingRocket);
        EngineHost.RegisterPrefab("Prefabs/MatchThree/FlyingRadius", BuildFlyingRadius);
        EngineHost.RegisterPrefab("Prefabs/MatchThree/RainbowTrail", BuildRainbowTrail);
        EngineHost.RegisterPrefab("Prefabs/MatchThree/RainbowRadius", BuildRainbowRadius);
        EngineHost.RegisterPrefab(GoalObjectPopPrefab, BuildGoalObjectPop);
        EngineHost.RegisterPrefab("UI/MatchThree/WindowGroup", () => new GameObject("WindowGroup"));
        // The header is Scene04Environment's, built with its match-three flag set.
        EngineHost.RegisterPrefab("UI/MatchThree/Header", () => Scene04Environment.BuildHeader(matchThree: true));
        EngineHost.RegisterPrefab("UI/MatchThree/Game", BuildGameWindow);
        EngineHost.RegisterPrefab("UI/MatchThree/Result", BuildResult);
        EngineHost.RegisterPrefab("UI/MatchThree/PanelGoal", BuildPanelGoal);
        EngineHost.RegisterPrefab("UI/MatchThree/PanelGoalIntro", BuildPanelGoalIntro);
        EngineHost.RegisterScene("05-Match-Three", Build);
    }

    /// <summary>
    /// Builds in a fixed order: missing load data filled from project bindings, camera and rule,
    /// the SceneContext with its mono and scriptable object installers, the board and helper
    /// objects each bound through Bound, then the EventSystem.
    /// </summary>
    internal static void Build()
    {
        // Opened directly (not from the home's loadout, after the splash): the splash's level manifest and economy (the
        // default app config's) and the player's current level, picked as the loadout picks it.
        var project = ProjectContext.Instance.Container;
        var matchThreeLoad = project.Resolve<BookKeepingMatchThreeLoadData>();
        // Load data that is already set is used as is, and the fallback below runs only when no
        // level content was handed in.
        if (matchThreeLoad.levelContentData == null)
        {
            var loadData = project.Resolve<BookKeepingLoadData>();
            // The default config is applied only when the manifest is missing or empty, so a
            // manifest that is already loaded is never replaced.
            if (loadData.levelDataManifestContainer == null || loadData.levelDataManifestContainer.Count == 0)
            {
                var config = new LocalConfigManager().LoadDefaultConfigObject();
                loadData.levelDataManifestContainer = config.levels;
                // The empty array passes no extra constructor arguments to the container.
                project.Instantiate<GameConfigMutator>(new object[0]).SetGameConfig(config);   // the splash's applied config (play-on, costs)
            }
            project.Resolve<SegmentedOfferSystem>().InitSystem();   // the splash's local offers
            // The player's level value is turned into a level model, and its content plus a new
            // LoadoutData built with false become the match-three load data.
            var level = project.Resolve<LevelGoalModelLoader>().GetLevelFromLevelNumber(project.Resolve<PlayerLevelProgressSystem>().GetLevelValue());
            matchThreeLoad.levelContentData = level.levelContentData;
            matchThreeLoad.currentLoadoutData = new LoadoutData(level, false);
            matchThreeLoad.originScene = "04-Environment";   // where the loadout would have started it
        }

        var cameraObject = new GameObject("Main Camera");
        cameraObject.tag = "MainCamera";
        // At z = -10 the camera sits in front of the z = 0 plane that it faces with its default
        // rotation.
        cameraObject.transform.position = new Vector3(0f, 0f, -10f);
        var camera = cameraObject.AddComponent<Camera>();
        camera.orthographicSize = 6f;   // a board of up to 6 columns across the 1080x1920 screen
        MatchThreeTimeAttack.ShowRule();   // the in-game window's moves or time

        // An empty root that UIFrameworkInstaller receives as uiParentTransform.
        var ui = new GameObject("UI");

        var context = new GameObject("SceneContext");
        var sceneContext = context.AddComponent<SceneContext>();
        var uiFramework = context.AddComponent<UIFrameworkInstaller>();
        // The prefab path is taken from Scene02Splash, so both scenes load the same UI framework
        // prefab.
        uiFramework.uiPrefab = Resources.Load<GameObject>(Scene02Splash.UIFrameworkPrefab);
        uiFramework.uiParentTransform = ui.transform;
        var gameplayUI = context.AddComponent<GameplayUIInstaller>();
        // The IAP window is an empty GameObject with no components.
        gameplayUI.iapWindow = new GameObject("IAP Window");
        sceneContext.Installers = new MonoInstaller[]
        {
            context.AddComponent<MatchThreeInstaller>(),
            gameplayUI,
            uiFramework,
        };
        var settings = ScriptableObject.CreateInstance<MatchThreeSettingInstaller>();
        settings.matchThreeSetting = ScriptableObject.CreateInstance<MatchThreeSetting>();
        // The three masks are looked up by layer name, and BuildGrid and BuildTile put their
        // objects on the same "Grid" and "Tile" layers.
        settings.matchThreeSetting.tileLayerMask = LayerMask.GetMask("Tile");
        settings.matchThreeSetting.gridMask = LayerMask.GetMask("Grid");
        settings.matchThreeSetting.blockerMask = LayerMask.GetMask("Blocker");
        var assets = ScriptableObject.CreateInstance<MatchThreeAssetsInstaller>();
        assets.matchThreeAssets = ScriptableObject.CreateInstance<MatchThreeAssets>();
        // Four explosive data assets are loaded in this order, each from
        // "ScriptableObject/Explosive Data/" plus its name.
        foreach (var explosive in new[] { "Stripe", "Area", "Flying", "Rainbow" })
            assets.matchThreeAssets.explosives.Add(Resources.Load<ExplosiveData>("ScriptableObject/Explosive Data/" + explosive));
        assets.matchThreeAudioData = ScriptableObject.CreateInstance<MatchThreeAudioData>();
        var goals = ScriptableObject.CreateInstance<MatchThreeGoalAssetInstaller>();
        goals.goalObjectMapData = ScriptableObject.CreateInstance<GoalObjectMapData>();
        // The default goal object data sets only popObjectPrefab, loaded from the path the pop
        // factory is registered under.
        goals.goalObjectMapData.defaultGoalObjectData = new GoalObjectData { popObjectPrefab = Resources.Load<GameObject>(GoalObjectPopPrefab) };
        var special = ScriptableObject.CreateInstance<SpecialInstaller>();
        // Only enableTutorial is set, and the special asset and UI setting are new instances with
        // their default values.
        special.specialSetting = new MatchThreeSpecialSetting { enableTutorial = true };
        special.specialAsset = new MatchThreeSpecialAsset();
        special.matchThreeSpecialUISetting = new MatchThreeSpecialUISetting();
        // All four scriptable object installers are created in memory with CreateInstance rather
        // than loaded as assets.
        sceneContext.ScriptableObjectInstallers = new ScriptableObjectInstaller[] { settings, assets, goals, special };
        // Called after assets and special are filled, so it works on these same instances.
        MatchThreeEffects.Compose(assets, special);

        var board = new GameObject("TileController");
        board.AddComponent<TileController>();
        // SolutionTracker shares the TileController object, and its two suggester particles are
        // children of it.
        var tracker = board.AddComponent<SolutionTracker>();
        tracker.particleSuggester = Child(board, "Suggester");
        tracker.additionalParticleSuggester = Child(board, "AdditionalSuggester");
        Bound(tracker);
        Bound(new GameObject("InGameBoosterController").AddComponent<InGameBoosterController>());
        MatchThreeBoosters.Compose();
        var matchAudio = new GameObject("MatchPoolAudioControlSystem");
        var matchSound = matchAudio.AddComponent<Fentaza.Dreamscapes.Audio.MatchSoundControlController>();
        // audioItemsMatchSound is set by its field name through EngineHost.SetField. The four
        // names go in combo order, plain match first and then combos 2 to 4, each wrapped in an
        // AudioItemMatchData.
        EngineHost.SetField(matchSound, "audioItemsMatchSound", System.Array.ConvertAll(new[] { "Tile Match", "Tile Match Combo 2", "Tile Match Combo 3", "Tile Match Combo 4" },
            item => new Fentaza.Dreamscapes.Audio.AudioItemMatchData { audioItemName = item }));
        // The pool shares the object with the match sound controller and receives it as
        // normalMatchSoundController, and its four other sound names are set by field name below.
        var matchPool = matchAudio.AddComponent<Fentaza.Dreamscapes.Audio.MatchPoolAudioControlSystem>();
        matchPool.normalMatchSoundController = matchSound;
        EngineHost.SetField(matchPool, "audioItemMakeExplosive", "Make Explosive");
        EngineHost.SetField(matchPool, "audioItemMatchBomb1", "Match Bomb 1");
        EngineHost.SetField(matchPool, "audioItemMatchBomb2", "Match Bomb 2");
        EngineHost.SetField(matchPool, "audioItemArrowArrive", "Arrow Arrive");
        Bound(matchPool);
        var goalObjectPool = new GameObject("GoalObjectPool").AddComponent<GoalObjectPool>();
        // The pool and the default goal data load the pop prefab by the same path.
        goalObjectPool.goalObjectPopPrefab = Resources.Load<GameObject>(GoalObjectPopPrefab);
        Bound(goalObjectPool);
        var bonusBombs = new GameObject("BonusBombSpawner");
        bonusBombs.transform.position = new Vector3(0f, 4f, 0f);   // by the moves counter
        var bonusBombSpawner = bonusBombs.AddComponent<BonusBombSpawner>();
        bonusBombSpawner.bonusBombParticlePrefab = Resources.Load<GameObject>("Prefabs/MatchThree/BonusBombParticle");
        Bound(bonusBombSpawner);
        // MatchThreeTutorials.BuildStep returns a component that is bound like the helpers above,
        // and TutorialGrid.Add runs right after it.
        Bound(MatchThreeTutorials.BuildStep());
        TutorialGrid.Add();
        // Both pools are the same DynamicPoolManager type, so each is bound with its own id,
        // DynamicPoolTile or DynamicPoolExplosion, to tell them apart.
        Bound(new GameObject("DynamicPoolTile").AddComponent<DynamicPoolManager>(), "DynamicPoolTile");
        Bound(new GameObject("DynamicPoolExplosion").AddComponent<DynamicPoolManager>(), "DynamicPoolExplosion");

        // The EventSystem with a StandaloneInputModule comes last.
        var eventSystem = new GameObject("EventSystem");
        eventSystem.AddComponent<EventSystem>();
        eventSystem.AddComponent<StandaloneInputModule>();
    }

    /// <summary>
    /// Binds a component under its own GameObject through Compose.Bind, with the id left null
    /// unless one is given.
    /// </summary>
    static void Bound(Component component, string id = null) => Bind(component.gameObject, id, component);

    // A board cell: GridTile with its sprite and collider on layer "Grid".
    internal static GameObject BuildGrid<T>(string name) where T : GridTile
    {
        // The "Grid" layer here is the one gridMask selects, and the collider is 1 by 1 world
        // unit.
        var go = new GameObject(name);
        go.layer = LayerMask.NameToLayer("Grid");
        go.AddComponent<SpriteRenderer>();
        go.AddComponent<BoxCollider2D>().size = Vector2.one;
        go.AddComponent<T>();
        return go;
    }

    // A bomb's explosion (its radius behaviour), spawned from the explosion pool.
    static GameObject Radius<T>(string name) where T : ExplosionRadius
    {
        // Every explosion radius is pooled, because Pooled adds DynamicPoolObject before the
        // radius behaviour T is added.
        var go = Pooled(new GameObject(name));
        go.AddComponent<T>();
        return go;
    }

    // The stripe's sweep: a trigger body that flies along the row or column and clears the grids it crosses.
    // The stripe bomb's explosion: it sends the two sweeps.
    static GameObject BuildStripeController()
    {
        // The stripe explosion holds the StripeSweep prefab, loaded by the path registered in
        // Register.
        var go = Radius<StripeBombController>("StripeRadius");
        go.GetComponent<StripeBombController>().stripeBombRadiusPrefab = Resources.Load<GameObject>("Prefabs/MatchThree/StripeSweep");
        return go;
    }

    static GameObject BuildStripeSweep()
    {
        var go = Radius<StripeBombRadius>("StripeSweep");
        // Kinematic with zero gravity, the body is moved by code and not by physics forces.
        var body = go.AddComponent<Rigidbody2D>();
        body.bodyType = RigidbodyType2D.Kinematic;
        body.gravityScale = 0f;
        var trigger = go.AddComponent<BoxCollider2D>();
        trigger.isTrigger = true;
        trigger.size = new Vector2(0.5f, 0.5f);
        // The 0.5 by 0.5 trigger starts disabled, so the sweep touches nothing until it is
        // enabled.
        trigger.enabled = false;
        go.GetComponent<StripeBombRadius>().stripeExplosionParticle = Child(go, "StripeParticle");
        return go;
    }

    static GameObject BuildFlyingRocket()
    {
        var go = Radius<FlyingBombRocket>("FlyingRocket");
        // The rocket's target indicator reuses the generic Effect prefab.
        go.GetComponent<FlyingBombRocket>().targetIndicatorParticle = Resources.Load<GameObject>("Prefabs/MatchThree/Effect");
        return go;
    }

    static GameObject BuildFlyingRadius()
    {
        var go = Radius<FlyingBombRadius>("FlyingRadius");
        go.GetComponent<FlyingBombRadius>().flyingRocketPrefab = Resources.Load<GameObject>("Prefabs/MatchThree/FlyingRocket");
        return go;
    }

    static GameObject BuildRainbowTrail()
    {
        var go = Pooled(new GameObject("RainbowTrail"));
        // The trail effect's _trailRenderer is the TrailRenderer on the same object.
        go.AddComponent<RainbowTrailEffect>()._trailRenderer = go.AddComponent<TrailRenderer>();
        return go;
    }

    static GameObject BuildRainbowRadius()
    {
        var go = Radius<RainbowRadius>("RainbowRadius");
        var rainbow = go.GetComponent<RainbowRadius>();
        // The rainbow line uses the plain Effect prefab, like the flying rocket's indicator, while
        // the trail uses RainbowTrail.
        rainbow.rainbowLinePrefab = Resources.Load<GameObject>("Prefabs/MatchThree/Effect");
        rainbow.rainbowTrailEffectPrefab = Resources.Load<GameObject>("Prefabs/MatchThree/RainbowTrail");
        return go;
    }

    // A pooled effect knows its pool entry from its Awake on.
    static GameObject Pooled(GameObject go)
    {
        go.AddComponent<DynamicPoolObject>();
        return go;
    }

    // The pop a collected goal piece shows (GoalObjectMapData's default pop object): its animator's "Pop" state, whose clip
    // ends with the event OnAnimationEnd, after which the piece flies to the goal's icon and the goal refreshes.
    static GameObject BuildGoalObjectPop()
    {
        var go = Pooled(new GameObject("GoalObjectPop"));
        // The clip is 0.5 s long and its single event fires at time 0.5, which is its last moment.
        var clip = new AnimationClip { name = "Pop", length = 0.5f };
        clip.events = new[] { new AnimationEvent { functionName = "OnAnimationEnd", time = clip.length } };
        // The controller is built in code and holds only this one clip.
        go.AddComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController { animationClips = new[] { clip } };
        var pop = go.AddComponent<GoalObjectPop>();
        var piece = Child(go, "Piece");
        pop.goalObjectTransform = piece.transform;
        pop.spriteRenderer = piece.AddComponent<SpriteRenderer>();
        // Linear makes the move even, and the two extra scale curves have no keys.
        pop.moveAnimationCurve = Linear();
        pop.additionalScaleXAlongMove = new AnimationCurve();
        pop.additionalScaleYAlongMove = new AnimationCurve();
        return go;
    }

    // A curve from 0 to 1 over 0 to 1: an even move.
    internal static AnimationCurve Linear() => new AnimationCurve { m_Keys = new[] { new Keyframe { time = 0f, value = 0f }, new Keyframe { time = 1f, value = 1f } } };

    // The particle that flies from the moves counter to a tile and turns it into a bonus bomb (sugar rush).
    static GameObject BuildBonusBombParticle()
    {
        var go = Pooled(new GameObject("BonusBombParticle"));
        go.AddComponent<BonusBombParticle>().changeBombEffectPrefab = Resources.Load<GameObject>("Prefabs/MatchThree/ChangeBombEffect");
        return go;
    }

    // A tile (coloured tile or bomb): its Tile component, sprite and collider on layer "Tile" (MatchThreeSetting.tileLayerMask).
    internal static GameObject BuildTile<T>(string name) where T : Tile
    {
        var go = new GameObject(name);
        go.layer = LayerMask.NameToLayer("Tile");
        var tile = go.AddComponent<T>();
        // A fresh UnityEvent means OnDespawnEvent is not null on a newly built tile.
        tile.OnDespawnEvent = new UnityEngine.Events.UnityEvent();
        tile.spriteRenderer = go.AddComponent<SpriteRenderer>();
        // Uses the same 1 by 1 collider size as the grid cells, on the Tile layer that
        // tileLayerMask selects.
        go.AddComponent<BoxCollider2D>().size = Vector2.one;
        go.AddComponent<TileSelectable>().particleSelection = Child(go, "Selection");
        go.AddComponent<TileAudioController>();
        // Both type checks run for every tile, so a type matching both gets the combo suggester
        // and the two staff renderers.
        if (tile is ExplosiveTile)
        {
            var suggester = Child(go, "ComboSuggester").AddComponent<ExplosionComboSuggester>();
            // C# does not allow a direct cast from the type parameter T to ExplosiveTile, so the
            // value goes through Tile first.
            suggester.explosiveTile = (ExplosiveTile)(Tile)tile;
            suggester.particleSuggester = Child(suggester.gameObject, "Particle");
        }
        if (tile is StripeExplosiveTile stripe)
        {
            stripe.hStaffSpriteRenderer = Child(go, "HorizontalStaff").AddComponent<SpriteRenderer>();
            stripe.vStaffSpriteRenderer = Child(go, "VerticalStaff").AddComponent<SpriteRenderer>();
        }
        return go;
    }

    // The in-game window (MatchThree_InGame): level, moves left, goals, the three hammers, settings/quit/how-to-play,
    // the collected coins and the sugar-rush skip; with the goal introduction shown at the start of the level.
    static GameObject BuildGameWindow()
    {
        // Compose.Window creates the root for EnumWindowName.MatchThree_InGame, and CanvasGUIGame
        // and the goal introduction are bound from this root at the end.
        var root = Window("CanvasGUIGame", EnumWindowName.MatchThree_InGame);
        var game = root.AddComponent<CanvasGUIGame>();

        var top = Child(root, "Top");
        Label(top, "LevelCaption", "Level");
        // The level and moves labels start empty.
        game.textLevel = Label(top, "Level", "");
        game.imageRuleType = Picture(top, "RuleType", "Moves");
        Label(top, "MovesCaption", "Moves");
        game.textRuleLimit = Label(top, "Moves", "");
        // AnimatorOnOff and its Animator sit on the moves label itself.
        game.ruleEffectAnimator = game.textRuleLimit.gameObject.AddComponent<AnimatorOnOff>();
        game.ruleEffectAnimator.animator = game.textRuleLimit.gameObject.AddComponent<Animator>();
        game.goalListParent = Child(top, "Goals").transform;
        game.goalPanelPrefab = Resources.Load<GameObject>("UI/MatchThree/PanelGoal");
        // The coin panel starts hidden, with its count set to "0".
        game.panelCollectedCoin = Child(top, "CollectedCoin");
        game.panelCollectedCoin.SetActive(false);
        game.textCollectedCoin = Label(game.panelCollectedCoin, "Coins", "0");
        game.collectedCoinAnimator = game.panelCollectedCoin.AddComponent<Animator>();

        var bottom = Child(root, "Hammers");
        // Each hammer slot gets its own BoosterData from Hammer, and the three slots differ only
        // in name and booster type.
        game.hammerGUI = Hammer(bottom, "Hammer", BoosterType.SHOVEL);
        game.hammerStripeGUI = Hammer(bottom, "HammerStripe", BoosterType.SHOVEL_STRIPE);
        game.hammerAreaGUI = Hammer(bottom, "HammerArea", BoosterType.SHOVEL_AREA);
        game.hammerSuggestion = bottom.AddComponent<Animator>();

        var settings = Child(root, "Settings");
        game.settingAnimator = settings.AddComponent<Animator>();
        game.toggleSettings = Child(settings, "ToggleSettings").AddComponent<Toggle>();
        game.tutorialButton = Button(settings, "HowToPlay", "How to play");
        game.quitButton = Button(settings, "Quit", "Quit");

        game.tapToSkipPanelObject = Child(root, "TapToSkip");
        game.tapToSkipPanelObject.SetActive(false);
        // The skip button sits inside the hidden tap-to-skip panel, so it cannot be seen until
        // that panel is shown.
        game.buttonTapToSkip = Button(game.tapToSkipPanelObject, "Skip", "Tap to skip");

        var intro = Child(root, "GoalIntroduction");
        var introduction = intro.AddComponent<CanvasGUIGoalIntroduction>();
        Label(intro, "Title", "Goals");
        // Intro goal panels come from the PanelGoalIntro prefab and go into this Goals child,
        // which is separate from the top bar's Goals.
        introduction.panelGoalIntroductionPrefab = Resources.Load<GameObject>("UI/MatchThree/PanelGoalIntro");
        introduction.panelGoalIntroductionContainer = Child(intro, "Goals").transform;
        introduction.goalWindowAnimator = intro.AddComponent<Animator>();

        // Both components are bound from the window root with an empty id.
        Bind(root, "", game, introduction);
        return root;
    }

    // The level-complete window (MatchThree_Result): collected coins and Continue back home.
    static GameObject BuildResult()
    {
        var root = Window("CanvasGUIResult", EnumWindowName.MatchThree_Result);
        var result = root.AddComponent<CanvasGUIResult>();
        var container = Child(root, "Result");
        result.resultWindowContainer = container;
        result.resultWindowAnimator = container.AddComponent<Animator>();
        Label(container, "Title", "Level complete!");
        result.particleWin = Child(container, "WinParticle");
        // The win particle object starts inactive.
        result.particleWin.SetActive(false);
        Label(container, "CoinsCaption", "Coins");
        result.textCollectedCoin = Label(container, "Coins", "0");
        result.buttonBackToEnvironment = Button(container, "Continue", "Continue");
        // Only the GameObject of the tap-to-continue label is kept, and 1f is the value given to
        // tapToContinueInteractableDelay.
        result.textTapToContinue = Label(container, "TapToContinue", "Tap to continue").gameObject;
        result.tapToContinueInteractableDelay = 1f;
        Bind(root, "", result);
        return root;
    }

    /// <summary>
    /// Builds a hammer slot's objects and a new in-memory BoosterData named after the slot, with
    /// inGameBooster set to true. The Locked and Unlocked children are both created active.
    /// </summary>
    static CanvasGUIGame.HammerGUIGame Hammer(GameObject parent, string name, BoosterType type)
    {
        var go = Child(parent, name);
        var booster = ScriptableObject.CreateInstance<BoosterData>();
        booster.name = name;
        booster.boosterType = type;
        booster.inGameBooster = true;
        return new CanvasGUIGame.HammerGUIGame
        {
            shovelBoosterData = booster,
            toggleHammer = Child(go, "Toggle").AddComponent<Toggle>(),
            toggleHammerObjectUnlocked = Child(go, "Unlocked"),
            toggleHammerObjectLocked = Child(go, "Locked"),
            textHammerAmount = Label(go, "Amount", "0"),
            plusHammerIcon = Picture(go, "Plus", "Plus"),
            toggleHammerGlow = Child(go, "Glow"),
        };
    }

    // One goal in the in-game window: its icon and how many are left.
    static GameObject BuildPanelGoal()
    {
        var root = new GameObject("Goal");
        var panel = root.AddComponent<GUIPanelGoal>();
        panel.imageGoal = Picture(root, "Icon", "Goal");
        panel.textProgress = Label(root, "Left", "");
        panel.iconSuccess = Picture(root, "Done", "Success");
        panel.iconFailed = Picture(root, "Failed", "Failed");
        // Only the two result icons' Image components are disabled, and their objects stay active.
        panel.iconSuccess.enabled = panel.iconFailed.enabled = false;
        panel.goalAnimator = root.AddComponent<Animator>();
        return root;
    }

    // One goal in the goal introduction: its icon and target.
    static GameObject BuildPanelGoalIntro()
    {
        // Unlike the in-game goal panel, both result icons stay enabled here and the panel has no
        // Animator.
        var root = new GameObject("Goal");
        var panel = root.AddComponent<GUIPanelGoalIntro>();
        panel.iconGoal = Picture(root, "Icon", "Goal");
        panel.textGoal = Label(root, "Target", "");
        panel.iconSuccess = Picture(root, "Done", "Success");
        panel.iconFailed = Picture(root, "Failed", "Failed");
        return root;
    }

    /// <summary>
    /// Sprite names are relative to "Sprites/MatchThree/", so "Goal" loads
    /// "Sprites/MatchThree/Goal".
    /// </summary>
    static Image Picture(GameObject parent, string name, string sprite) => Compose.Picture(parent, name, "Sprites/MatchThree/" + sprite);
}
