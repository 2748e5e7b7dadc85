// Composition of the 04-Environment scene (the home), as its .unity file and prefabs would hold it: SceneContext with the
// environment, environment-settings, environment-audio and UI-framework installers; the ProCamera2D game camera (MainCamera)
// and the UI camera; the areas and nodes containers, the path graph, the player and the fairy; the home's windows laid out
// by UISettings (main menu with the MainMenuWindowGroupViewController pop-up queue, header, footer, quest book, story dialogue); EventSystem.
using Fentaza.Dreamscapes;
using Fentaza.Dreamscapes.Environment;
using Fentaza.Dreamscapes.Environment.UI;
using Fentaza.Dreamscapes.UI;
using Assets.UltimateIsometricToolkit.Scripts.Core;
using Com.LuisPedroFonseca.ProCamera2D;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Zenject;
using static Compose;

/// <summary>
/// Register maps paths to builders and Build creates the home scene's objects. BuildHeader is
/// internal so the match-three header can reuse it with matchThree set.
/// </summary>
public static class Scene04Environment
{
    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
    static void Register()
    {
        // These pool prefabs are bare objects carrying only the single component named by typeof.
        EngineHost.RegisterPrefab("Environment/DecorateEditViewModel", () => new GameObject("DecorateEditViewModel", typeof(DecorateEditViewModel)));
        EngineHost.RegisterPrefab("Environment/EnvironmentPoolManager", () => new GameObject("EnvironmentPoolManager", typeof(DynamicPoolManager)));
        EngineHost.RegisterPrefab("Environment Audio Objects", () => new GameObject("Environment Audio Objects"));
        EngineHost.RegisterPrefab("UI/Environment/WindowGroup", () => new GameObject("WindowGroup"));
        EngineHost.RegisterPrefab("UI/Environment/MainMenu", BuildMainMenu);
        // The home header is the non-match-three variant: lives and settings buttons, no Animator
        // and no scene binding.
        EngineHost.RegisterPrefab("UI/Environment/Header", () => BuildHeader(matchThree: false));
        EngineHost.RegisterPrefab("UI/Environment/Footer", BuildFooter);
        EngineHost.RegisterPrefab("UI/Environment/QuestBook", BuildQuestBook);
        EngineHost.RegisterPrefab("UI/Environment/QuestItem", BuildQuestItem);
        EngineHost.RegisterPrefab("UI/Environment/Dialogue", BuildDialogue);
        // A dialogue actor is a Spine SkeletonGraphic plus a DynamicPoolObject, with nothing else
        // set.
        EngineHost.RegisterPrefab("UI/Environment/DialogueActor", () => new GameObject("Actor", typeof(Spine.Unity.SkeletonGraphic), typeof(DynamicPoolObject)));
        EngineHost.RegisterScene("04-Environment", Build);
    }

    static void Build()
    {
        // All windows hang under this "UI" root. The framework installer uses it as parent, and
        // the fill bar and the home tutorial are built against it too.
        var ui = new GameObject("UI");

        // Game camera: ProCamera2D with its cinematics, pan-and-zoom, boundaries and transitions.
        var cameraObject = new GameObject("Main Camera") { tag = "MainCamera" };
        // The camera sits at the origin, 10 units back on z. Unity cameras look along +z, so
        // objects at z 0 are in front of it.
        cameraObject.AddComponent<Camera>();
        cameraObject.transform.position = new Vector3(0f, 0f, -10f);
        cameraObject.AddComponent<ProCamera2D>();
        var cinematics = cameraObject.AddComponent<ProCamera2DCinematics>();
        var panAndZoom = cameraObject.AddComponent<ProCamera2DPanAndZoom>();
        var boundaries = cameraObject.AddComponent<ProCamera2DGeometryBoundaries>();
        cameraObject.AddComponent<ProCamera2DTransitionsFX>();
        // Only cinematics and pan-and-zoom are bound here; boundaries reaches the cinematics
        // controller through its scene settings below.
        Bind(cameraObject, "", cinematics, panAndZoom);

        var uiCamera = new GameObject("UICamera-Environment");
        var uiCam = uiCamera.AddComponent<Camera>();
        // The UI camera is bound with the string "UICamera-Environment", the same as its object
        // name.
        Bind(uiCamera, "UICamera-Environment", uiCam);

        // The map: areas are instantiated under "Areas" from the AreaModel; unlocked nodes move under "Nodes".
        var environment = new GameObject("Environment");
        var areas = Child(environment, "Areas").transform;
        var nodes = Child(environment, "Nodes").transform;
        var pathfinding = Child(environment, "Pathfinding");
        var astar = pathfinding.AddComponent<AstarPath>();
        var scanHelper = pathfinding.AddComponent<AreaScanHelper>();
        // The A* point graph gathers its nodes from the children of its root. With "Nodes" as the
        // root, nodes become graph points when scanned from under that container.
        astar.data.pointGraph.root = nodes;
        Bind(pathfinding, "", astar, scanHelper);

        var player = new GameObject("Player");
        player.AddComponent<IsoTransform>();
        var playerMovement = player.AddComponent<PlayerMovementController>();
        Bind(player, "", playerMovement);
        var fairyTarget = Child(player, "FairyTarget");
        // The fairy target is bound with the string "FairyTarget". Being a child of the player, it
        // moves with the player.
        Bind(fairyTarget, "FairyTarget", fairyTarget.transform);
        Walkers.Player(player);
        FootSteps.Feet(player);
        var cinematicTarget = Child(environment, "CinematicTarget");   // where the camera looks when a quest takes it
        Bind(cinematicTarget, "CinematicTarget", cinematicTarget.transform);
        var fairy = new GameObject("Fairy");
        fairy.AddComponent<FollowTarget2D>();
        // FairyMovement is added and bound in one step; FollowTarget2D is added but not bound.
        Bind(fairy, "", fairy.AddComponent<FairyMovement>());
        Walkers.Fairy(fairy);
        Decorate.FillBar(ui);

        var context = new GameObject("SceneContext");
        var sceneContext = context.AddComponent<SceneContext>();
        var environmentInstaller = context.AddComponent<EnvironmentInstaller>();
        // Building these settings does work right here: HomeTutorial.Build(ui) creates the
        // tutorial manager under the UI root, and the booster tutorial data loads from Resources.
        // For "BOOSTER_2" the path is "ScriptableObject/Tutorial
        // Data/Environment/BOOSTER_2/BOOSTER_2", and a missing asset leaves a null entry.
        var settings = new EnvironmentInstaller.Settings
        {
            AreaManagerSceneSettings = new AreasManager.SceneSettings(),
            DecorationsManagerSceneSettings = new DecorationsManager.SceneSettings { DecorationObjects = new System.Collections.Generic.List<DecorationObject>() },
            StateDecorateSceneSettings = new EnvironmentStateDecorate.SceneSettings(),
            CinematicsControllerSceneSettings = new NewCinematicsController.SceneSettings { Cinematics = cinematics, PanAndZoom = panAndZoom, Boundaries = boundaries },
            SceneParticlesControllerSettings = new ParticlesController.SceneSettings { ParticlesContainers = new ParticlesController.StringParticlesContainerDictionary() },
            EnvironmentTutorialControllerSceneSettings = new EnvironmentTutorialController.SceneSettings { tutorialManager = HomeTutorial.Build(ui) },
            EnvironmentBoosterTutorialListenerSceneSettings = new EnvironmentBoosterTutorialListener.SceneSettings { environmentBoosterTutorialSequenceDatas = System.Array.ConvertAll(new[] { "BOOSTER_1", "BOOSTER_2", "BOOSTER_3" },
                id => Resources.Load<EnvironmentTutorialSequenceData>("ScriptableObject/Tutorial Data/Environment/" + id + "/" + id)) },
        };
        // The containers are written by field-name string into the area settings. Only then is the
        // filled settings object set on the installer, again by name, so the compiler does not
        // catch a renamed field.
        EngineHost.SetField(settings.AreaManagerSceneSettings, "areasContainer", areas);
        EngineHost.SetField(settings.AreaManagerSceneSettings, "nodesContainer", nodes);
        EngineHost.SetField(environmentInstaller, "settings", settings);
        var audio = context.AddComponent<EnvironmentAudioInstaller>();
        var uiFramework = context.AddComponent<UIFrameworkInstaller>();
        // This uses the same UI framework prefab path as the splash scene.
        uiFramework.uiPrefab = Resources.Load<GameObject>(Scene02Splash.UIFrameworkPrefab);
        uiFramework.uiParentTransform = ui.transform;
        // The three MonoInstallers are environment, audio and UI framework, all on the
        // SceneContext object.
        sceneContext.Installers = new MonoInstaller[] { environmentInstaller, audio, uiFramework };
        // The single ScriptableObjectInstaller comes from Resources and is null if the asset is
        // absent.
        sceneContext.ScriptableObjectInstallers = new ScriptableObjectInstaller[]
        {
            Resources.Load<EnvironmentSettingsInstaller>("Installers/EnvironmentSettingsInstaller"),
        };

        new GameObject("LoginFacebook").AddComponent<global::Dreamscapes.UI.LoginFacebookViewController>();
        // The UI buttons get pointer input only through this EventSystem and its input module.
        var eventSystem = new GameObject("EventSystem");
        eventSystem.AddComponent<EventSystem>();
        eventSystem.AddComponent<StandaloneInputModule>();
    }

    // The main menu's window: the pop-up queue that runs when the UI hierarchy is up.
    static GameObject BuildMainMenu()
    {
        // The main menu window is registered under the CoreLoop window name.
        var root = Window("MainMenu", EnumWindowName.CoreLoop);
        root.AddComponent<MainMenuWindowGroupViewController>();
        Decorate.MainMenuButton(root);
        return root;
    }

    // The currency header: lives, coins, stars. The match-three's (over the board, under the result) also has an Animator
    // and binds its view in the scene.
    internal static GameObject BuildHeader(bool matchThree)
    {
        var root = Window("Header", EnumWindowName.HeaderUI);
        root.AddComponent<CanvasGroup>();
        // Only the match-three header gets an Animator and, at the end, a scene binding of its
        // view.
        if (matchThree) root.AddComponent<Animator>();
        var view = root.AddComponent<HeaderUIViewController>();
        var life = Child(root, "Life");
        // Lives and settings buttons appear only on the home header; both variants share the Life,
        // Coin and Star labels.
        if (!matchThree) Lives.HeaderButton(life);
        if (!matchThree) Settings.HeaderButton(root);
        view.labelLife = Label(life, "Count", "");
        view.labelLifeCountdown = Label(life, "Countdown", "");
        // The view keeps the "Unlimited" label's GameObject, not its Text.
        view.unlimitedHeartCount = Label(life, "Unlimited", "Unlimited").gameObject;
        view.labelCoin = Label(Child(root, "Coin"), "Count", "");
        view.labelStar = Label(Child(root, "Star"), "Count", "");
        if (matchThree) Bind(root, "", view);
        return root;
    }

    static GameObject BuildFooter()
    {
        var root = Window("Footer", EnumWindowName.FooterUI);
        var view = root.AddComponent<FooterUIViewController>();
        view.buttonEncyclopedia = Button(root, "QuestBook", "Quests");
        // The quest indicator is a child of the Quests button, so it moves with it and is hidden
        // when the button's object is deactivated.
        view.questIndicator = Child(view.buttonEncyclopedia.gameObject, "Indicator");
        view.buttonLevel = Button(root, "Level", "Play");
        view.labelLevel = Label(view.buttonLevel.gameObject, "Number", "");
        // Normal and Hard are sibling children of the Play button.
        view.playButtonNormalLevelObject = Child(view.buttonLevel.gameObject, "Normal");
        view.playButtonHardLevelObject = Child(view.buttonLevel.gameObject, "Hard");
        return root;
    }

    // The quest book (Encyclopedia_Quest): the active quests as rows, the day and the day's progress.
    static GameObject BuildQuestBook()
    {
        // The quest book is registered under the Encyclopedia window name.
        var root = Window("QuestBook", EnumWindowName.Encyclopedia);
        var view = root.AddComponent<global::Dreamscapes.UI.QuestViewController>();
        view.blockerButton = Child(root, "Blocker").AddComponent<Button>();
        var window = Child(root, "Window");
        Label(window, "Title", "Quests");
        view.currentDayText = Label(window, "Day", "");
        view.questProgressSlider = Child(window, "Progress").AddComponent<Slider>();
        view.questProgressText = Label(window, "ProgressText", "");
        view.QuestItemParent = Child(window, "Quests");
        // Each row is built from the QuestItem prefab registered in Register.
        view.QuestItemPrefab = Resources.Load<GameObject>("UI/Environment/QuestItem");
        view.closeButton = Button(window, "Close", "X");
        return root;
    }

    // The story dialogue (Conversation): a portrait place and a name plate for each of up to four actors, the line typed on a
    // tap area (a tap shows the whole line, the next tap goes on), Skip, and the new-task banner.
    static GameObject BuildDialogue()
    {
        var root = Window("Dialogue", EnumWindowName.Conversation);
        var view = root.AddComponent<ViewCanvasDialogue>();
        var portraits = new System.Collections.Generic.List<Transform>();
        view.actorNameTextList = new System.Collections.Generic.List<Text>();
        // i runs from 1 to 4, giving Portrait1 to Portrait4 and NamePlate1 to NamePlate4. Index
        // i-1 pairs each portrait with its name label, so both lists hold four entries in the same
        // order.
        for (int i = 1; i <= 4; i++)
        {
            portraits.Add(Child(root, "Portrait" + i).transform);
            view.actorNameTextList.Add(Label(Child(root, "NamePlate" + i), "Name", ""));
        }
        EngineHost.SetField(view, "portraitPositions", portraits);
        EngineHost.SetField(view, "actorPrefab", Resources.Load<GameObject>("UI/Environment/DialogueActor"));
        // The Button on the "Line" child is both the tap area and the parent of the typed text
        // label.
        var line = Button(Child(root, "Line"));
        var animator = line.gameObject.AddComponent<TextDialogueAnimator>();
        animator.textDialogue = Label(line.gameObject, "Text", "");
        animator.buttonHitArea = line;
        // The event is a new, empty UnityEvent, so it is not null before listeners are added.
        animator.eventOnFinishedDialogue = new UnityEngine.Events.UnityEvent();
        view.skipButton = Button(root, "Skip", "Skip");
        view.newTaskGO = Child(root, "NewTask");
        var banner = view.newTaskGO.AddComponent<Canvas>();
        // The banner has its own Canvas, disabled from the start, so it stays hidden until
        // enabled. Its UIWindowBehaviour uses the Conversation window name, the same as the
        // dialogue root.
        banner.enabled = false;
        var bannerBehaviour = view.newTaskGO.AddComponent<UIWindowBehaviour>();
        bannerBehaviour.name = EnumWindowName.Conversation;
        bannerBehaviour.canvas = banner;
        Label(view.newTaskGO, "Text", "New task!");
        return root;
    }

    static GameObject BuildQuestItem()
    {
        var root = new GameObject("QuestItem");
        var item = root.AddComponent<global::Dreamscapes.UI.QuestLayoutElementViewController>();
        item.panel = Child(root, "Panel");
        item.textDescription = Label(item.panel, "Description", "");
        item.textInfo = Label(item.panel, "Info", "");
        item.textCost = Label(item.panel, "Cost", "");
        item.buttonClear = Button(item.panel, "Clear", "Go");
        // textButton is the first Text found on or under the Clear button.
        item.textButton = item.buttonClear.GetComponentInChildren<Text>();
        // checkMark is a plain child with no components added here.
        item.checkMark = Child(item.panel, "Check");
        return root;
    }
}
