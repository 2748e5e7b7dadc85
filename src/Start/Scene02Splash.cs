// Composition of the 02-Splash scene (as its .unity file and prefabs would hold it): SceneContext with the splash installers,
// the UI framework prefab with its window-group parents, the splash windows laid out by UISettings, NewSplashController, EventSystem.
using System.Collections.Generic;
using Fentaza.Dreamscapes;
using Fentaza.Dreamscapes.UI;
using RedBlueGames.Tools.TextTyper;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Zenject;
using static Compose;

/// <summary>
/// Register maps prefab paths and the scene name to builder methods. Each builder creates new
/// objects on every call and keeps no state between calls.
/// </summary>
public static class Scene02Splash
{
    /// <summary>
    /// This is public so the 04-Environment composer loads the same UI framework prefab path.
    /// </summary>
    public const string UIFrameworkPrefab = "UI/UIFramework";

    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
    static void Register()
    {
        EngineHost.RegisterPrefab(UIFrameworkPrefab, BuildUIFramework);
        // The window-group placeholder is a bare GameObject with no components.
        EngineHost.RegisterPrefab("UI/Splash/WindowGroup", () => new GameObject("WindowGroup"));
        EngineHost.RegisterPrefab("UI/Splash/MainMenu", BuildMainMenu);
        EngineHost.RegisterPrefab("UI/Splash/Modal", BuildModal);
        // Both modal buttons come from one builder and differ only in the root object's name.
        EngineHost.RegisterPrefab("UI/Splash/ModalButtonYes", () => BuildModalButton("ButtonYes"));
        EngineHost.RegisterPrefab("UI/Splash/ModalButtonNo", () => BuildModalButton("ButtonNo"));
        EngineHost.RegisterPrefab("UI/Splash/Quit", BuildQuit);
        EngineHost.RegisterPrefab("UI/Splash/UpdateRequired", BuildUpdateRequired);
        EngineHost.RegisterPrefab("UI/Splash/IntroCutscene", BuildIntroCutscene);
        // Scene builders return nothing. Their new GameObjects go into whichever scene is active
        // when they run.
        EngineHost.RegisterScene("02-Splash", Build);
    }

    static void Build()
    {
        var ui = new GameObject("UI");

        // The UI framework installer needs both the prefab and the "UI" parent. The prefab is
        // loaded by the same path string registered above.
        var context = new GameObject("SceneContext");
        var sceneContext = context.AddComponent<SceneContext>();
        var uiFramework = context.AddComponent<UIFrameworkInstaller>();
        uiFramework.uiPrefab = Resources.Load<GameObject>(UIFrameworkPrefab);
        uiFramework.uiParentTransform = ui.transform;
        // All three installer components sit on the SceneContext object, listed as splash, initial
        // load, then UI framework.
        sceneContext.Installers = new MonoInstaller[]
        {
            context.AddComponent<SplashInstaller>(),
            context.AddComponent<InitialLoadInstaller>(),
            uiFramework,
        };

        new GameObject("SplashController").AddComponent<NewSplashController>();
        new GameObject("LoginFacebook").AddComponent<global::Dreamscapes.UI.LoginFacebookViewController>();

        // The uGUI buttons the windows create get pointer input only through an EventSystem with
        // an input module.
        var eventSystem = new GameObject("EventSystem");
        eventSystem.AddComponent<EventSystem>();
        eventSystem.AddComponent<StandaloneInputModule>();
    }

    // The uiPrefab of UIFrameworkInstaller: UIModel, UIHierarchyGenerator, UIEventHandler, UIEvent, DialogueUIController
    // and the window-group parents of each scene kind.
    static GameObject BuildUIFramework()
    {
        var root = new GameObject("UIFramework");
        // Each window-group parent gets its own Canvas and CanvasGroup. The CanvasGroups are what
        // the UIModel array collects below.
        Transform Parent(string name)
        {
            var go = Child(root, name);
            go.AddComponent<Canvas>();
            go.AddComponent<CanvasGroup>();
            return go.transform;
        }
        var general = Parent("General");
        var splash = Parent("Splash");
        var environment = Parent("Environment");
        // Only the environment group gets CanvasCameraAssignHelper.
        environment.gameObject.AddComponent<CanvasCameraAssignHelper>();
        var matchThree = Parent("MatchThree");
        var periodic = Parent("PeriodicChallenge");

        var model = root.AddComponent<UIModel>();
        model.uiModelSettings = Resources.Load<UIModelSettings>("Settings/UI/UIModelSettings");
        // The CanvasGroup array follows the fixed order General, Splash, Environment, MatchThree,
        // PeriodicChallenge. GetComponent finds one on each, because Parent added it.
        model.canvasGroup = System.Array.ConvertAll(new[] { general, splash, environment, matchThree, periodic }, t => t.GetComponent<CanvasGroup>());
        model.initStateSplash = EnumState.Splash_MainMenu;
        model.initStateEnvironment = EnumState.MainMenu;
        model.initStateMatchThree = EnumState.MatchThree_InGame;
        model.initStatePeriodicChallenge = EnumState.MainMenu;   // 06's menu: its header and the challenge's own window (CoreLoop)

        // The generator gets the same five transforms through named fields, one per scene kind,
        // and UISettings from Resources.
        var generator = root.AddComponent<UIHierarchyGenerator>();
        generator.windowGroupParent_General = general;
        generator.windowGroupParent_Splash = splash;
        generator.windowGroupParent_Environment = environment;
        generator.windowGroupParent_MatchThree = matchThree;
        generator.windowGroupParent_PeriodicChallenge = periodic;
        generator.uiSettings = Resources.Load<UISettings>("Settings/UI/UISettings");

        root.AddComponent<UIEventHandler>();
        root.AddComponent<UIEvent>();
        root.AddComponent<global::Dreamscapes.UI.DialogueUIController>();
        return root;
    }

    static GameObject BuildMainMenu()
    {
        var root = Window("SplashMainMenu", EnumWindowName.Splash_MainMenu);
        var view = root.AddComponent<SplashMainMenuViewController>();
        // Calls here resolve to this class's own Picture, which adds the "Sprites/Splash/" prefix.
        // So "Splash-Background" loads "Sprites/Splash/Splash-Background".
        view.transformBackground = Picture(root, "Background", "Splash-Background").transform;
        var window = Child(root, "Window");
        // The Animator is added with no controller assigned in this builder.
        view.animatorMainMenu = window.AddComponent<Animator>();
        Label(window, "Title", "Dreamscapes");
        view.loadingBar = Child(window, "LoadingBar").AddComponent<Slider>();
        view.textLoading = Label(window, "LoadingText", "");
        view.textInfo = Label(window, "InfoText", "");
        view.textClientVersionNumber = Label(window, "ClientVersion", "");
        view.textConfigVersionNumber = Label(window, "ConfigVersion", "");
        view.textAppENV = Label(window, "AppENV", "");
        view.playButton = Button(window, "Play", "Play");
        // Play starts non-interactable, and nothing in this builder turns it back on.
        view.playButton.interactable = false;
        view.facebookButton = Button(window, "Facebook", "Log in with Facebook");
        return root;
    }

    static GameObject BuildModal()
    {
        var root = Window("SplashModal", EnumWindowName.Splash_Modal);
        var view = root.AddComponent<SplashModalWindowViewController>();
        view.textMessage = Label(root, "Message", "");
        var buttons = Child(root, "Buttons");
        Child(buttons, "Layout");   // first child of the container: kept by ClearButtons
        view.buttonContainer = buttons.transform;
        // These paths match the two modal-button builders registered in Register.
        view.buttonYesPrefab = Resources.Load<GameObject>("UI/Splash/ModalButtonYes");
        view.buttonNoPrefab = Resources.Load<GameObject>("UI/Splash/ModalButtonNo");
        return root;
    }

    static GameObject BuildModalButton(string name)
    {
        var root = new GameObject(name);
        // The Button created here is not stored; the view controller only receives the caption
        // label.
        Button(root);
        root.AddComponent<SplashModalButtonViewController>().textButton = Label(root, "Text", "");
        return root;
    }

    static GameObject BuildQuit()
    {
        var root = Window("SplashQuit", EnumWindowName.Splash_Quit);
        var view = root.AddComponent<SplashQuitConfirmationViewController>();
        // The view's canvas is whatever Canvas component is on root after Window has run. It is
        // null if there is none.
        view.canvas = root.GetComponent<Canvas>();
        Label(root, "Message", "Do you want to quit the game?");
        view.buttonClose = Button(root, "Close", "X");
        view.buttonOk = Button(root, "Ok", "Quit");
        view.buttonCancel = Button(root, "Cancel", "Cancel");
        return root;
    }

    static GameObject BuildUpdateRequired()
    {
        var root = Window("UpdateRequired", EnumWindowName.Splash_Update_Required);
        var view = root.AddComponent<UpdateRequiredView>();
        Label(root, "Message", "A new version of the game is available.");
        view.buttonOK = Button(root, "Update", "Update");
        view.buttonCancel = Button(root, "Later", "Later");
        root.AddComponent<UpdateRequiredViewController>();
        return root;
    }

    static GameObject BuildIntroCutscene()
    {
        var root = Window("IntroCutscene", EnumWindowName.Splash_IntroCutscene);
        var view = root.AddComponent<ViewIntroCutscene>();
        // The first page shown loads from "Sprites/Splash/Intro-1" through the local Picture. The
        // page list below loads from a different folder.
        view.storyImage = Picture(root, "Story", "Intro-1");
        view.storyIntroCutsceneDatas = new List<IntroCutsceneData>();
        // Pages 1 to 3 load "Sprites/IntroCutscene/Intro-1" through
        // "Sprites/IntroCutscene/Intro-3". A missing sprite leaves its data entry with a null
        // sprite.
        for (int page = 1; page <= 3; page++)
            view.storyIntroCutsceneDatas.Add(new IntroCutsceneData { cutsceneSprite = Resources.Load<Sprite>("Sprites/IntroCutscene/Intro-" + page) });
        view.darkFader = Picture(root, "DarkFader", "Fader");
        view.buttonNext = Button(root, "Next", "Next");
        view.buttonSkip = Button(root, "Skip", "Skip");
        var dialogue = Child(root, "Dialogue");
        var text = dialogue.AddComponent<Text>();
        // TextTyper sits on the same object as the Text it works with.
        dialogue.AddComponent<TextTyper>();
        var animator = dialogue.AddComponent<TextDialogueAnimatorIntro>();
        animator.textDialogue = text;
        // The animator and the view share one Button object: Next is also the dialogue's hit area.
        animator.buttonHitArea = view.buttonNext;
        // The event is a new, empty UnityEvent, so the field is not null before listeners are
        // added.
        animator.eventOnFinishedDialogue = new UnityEngine.Events.UnityEvent();
        view.textDialogueAnimator = animator;
        Bind(root, "", view);
        return root;
    }

    /// <summary>
    /// As a member of this class, this Picture is found before the statically imported
    /// Compose.Picture, so every Picture call in Scene02Splash gets the "Sprites/Splash/" prefix.
    /// It names Compose.Picture in full so it does not call itself.
    /// </summary>
    static Image Picture(GameObject parent, string name, string sprite) => Compose.Picture(parent, name, "Sprites/Splash/" + sprite);
}
