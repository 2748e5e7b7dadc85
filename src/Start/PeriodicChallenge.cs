// The periodic challenge (a live event from the announcements), as its scenes and prefabs would hold it: in 04-Environment
// its window (PeriodicChallengeMenu: banner, timer, start/finish/expired texts, Let's go) and the level-download windows;
// the 06-Periodic-Challenge-Menu scene (SceneContext with PeriodicChallengeInstaller and UIFrameworkInstaller, the menu
// initiator and time checker; windows laid out by UISettings: the header, the challenge's menu with its progress bar,
// checkpoints and Play, the event loadout); 07-Match-Three-Event, the 05 scene with the event's windows (event header,
// lose window with the challenge's progress, play-on confirmation with the tries left).
using Fentaza.Dreamscapes.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Zenject;
using static Compose;

public static class PeriodicChallenge
{
    const string CheckPointPrefab = "UI/PeriodicChallenge/CheckPoint";
    const string LifeFlagPrefab = "UI/MatchThree/LifeFlag";

    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
    static void Register()
    {
        EngineHost.RegisterPrefab("UI/Environment/PeriodicChallenge", BuildChallengeWindow);
        EngineHost.RegisterPrefab("UI/Environment/DownloadPeriodicChallengeLevelPending",
            () => BuildDownloadWindow(EnumWindowName.DownloadPeriodicChallengeLevelPending, "Loading the challenge's levels..."));
        EngineHost.RegisterPrefab("UI/Environment/DownloadPeriodicChallengeLevelFailed",
            () => BuildDownloadWindow(EnumWindowName.DownloadPeriodicChallengeLevelFailed, "The challenge's levels could not be loaded."));
        EngineHost.RegisterPrefab("UI/PeriodicChallenge/WindowGroup", () => new GameObject("WindowGroup"));
        EngineHost.RegisterPrefab("UI/PeriodicChallenge/Header", () => Scene04Environment.BuildHeader(matchThree: true));
        EngineHost.RegisterPrefab("UI/PeriodicChallenge/Menu", BuildMenu);
        EngineHost.RegisterPrefab("UI/PeriodicChallenge/Loadout", BuildLoadout);
        EngineHost.RegisterPrefab(CheckPointPrefab, BuildCheckPoint);
        EngineHost.RegisterPrefab("UI/MatchThree/HeaderEvent", BuildEventHeader);
        EngineHost.RegisterPrefab("UI/MatchThree/LoseEvent", BuildLose);
        EngineHost.RegisterPrefab("UI/MatchThree/ConfirmPlayOnEvent", BuildConfirmPlayOn);
        EngineHost.RegisterPrefab(LifeFlagPrefab, BuildLifeFlag);
        EngineHost.RegisterScene("06-Periodic-Challenge-Menu", BuildMenuScene);
        EngineHost.RegisterScene("07-Match-Three-Event", Scene05MatchThree.Build);
    }

    static void BuildMenuScene()
    {
        var ui = new GameObject("UI");
        var context = new GameObject("SceneContext");
        var sceneContext = context.AddComponent<SceneContext>();
        var uiFramework = context.AddComponent<UIFrameworkInstaller>();
        uiFramework.uiPrefab = Resources.Load<GameObject>(Scene02Splash.UIFrameworkPrefab);
        uiFramework.uiParentTransform = ui.transform;
        sceneContext.Installers = new MonoInstaller[] { context.AddComponent<PeriodicChallengeInstaller>(), uiFramework };

        var menu = new GameObject("PeriodicChallengeMenu");
        menu.AddComponent<PeriodicChallengeMenuIniator>();
        menu.AddComponent<PeriodicChallengeTimeChecker>();

        var eventSystem = new GameObject("EventSystem");
        eventSystem.AddComponent<EventSystem>();
        eventSystem.AddComponent<StandaloneInputModule>();
    }

    // The challenge's window at home: its banner, the time left, what the player can do (start, finished, expired).
    static GameObject BuildChallengeWindow()
    {
        var root = Window("PeriodicChallenge", EnumWindowName.PeriodicChallengeMenu);
        var view = root.AddComponent<PeriodicChallengeWindowViewController>();
        var window = Child(root, "Window");
        Label(window, "Title", "Periodic challenge");
        view.imageBanner = Child(window, "Banner").AddComponent<RawImage>();
        view.imageBannerLoadingDark = Child(window, "BannerLoadingDark").AddComponent<Image>();
        view.imageBannerLoading = Child(window, "BannerLoading").AddComponent<Image>();
        view.timerObject = Child(window, "Timer");
        view.textTimer = Label(view.timerObject, "Text", "");
        view.textStartChallenge = Label(window, "Start", "Win the challenge's levels before the time runs out!").gameObject;
        view.textFinishChallenge = Label(window, "Finished", "You have finished the challenge!").gameObject;
        view.textExpiredChallenge = Label(window, "Expired", "The challenge is over.").gameObject;
        view.buttonLetsGo = Button(window, "LetsGo", "Let's go");
        view.buttonOK = Button(window, "OK", "OK");
        view.buttonClose = Button(window, "Close", "X");
        return root;
    }

    static GameObject BuildDownloadWindow(EnumWindowName name, string text)
    {
        var root = Window(name.ToString(), name);
        var window = Child(root, "Window");
        Label(window, "Text", text);
        if (name == EnumWindowName.DownloadPeriodicChallengeLevelFailed)
            Lives.StateButton(Button(window, "Close", "X").gameObject, EnumButtonBehavior.PopState, EnumState.None);
        return root;
    }

    // The challenge's menu in 06 (state MainMenu): its progress with the reward checkpoints and Play (the event loadout).
    static GameObject BuildMenu()
    {
        var root = Window("PeriodicChallengeMenu", EnumWindowName.CoreLoop);
        var view = root.AddComponent<ProgressEventUIViewController>();
        Label(root, "Title", "Periodic challenge");
        view.progressBar = ProgressBar(root);
        var play = Button(root, "Play", "Play");
        play.gameObject.AddComponent<UIOpenLoadout>();
        play.gameObject.AddComponent<OpenLoadoutOnClick>();
        return root;
    }

    static GameObject BuildLoadout()
    {
        var loadout = Loadout.BuildLoadout<CanvasGUILoadoutEvent>();
        loadout.progressBarPlayerProgress = ProgressBar(loadout.transform.Find("Window").gameObject);
        return loadout.gameObject;
    }

    // Levels done out of the challenge's levels, with a marker at each level that gives a reward.
    static GUIProgressBarWithCheckPoints ProgressBar(GameObject parent)
    {
        var bar = Child(parent, "Progress").AddComponent<GUIProgressBarWithCheckPoints>();
        bar.slider = bar.gameObject.AddComponent<Slider>();
        bar.checkPointContainer = Child(bar.gameObject, "CheckPoints").transform;
        bar.checkPointPrefab = Resources.Load<GameObject>(CheckPointPrefab).GetComponent<GUICheckPointProgress>();
        return bar;
    }

    static GameObject BuildCheckPoint()
    {
        var root = new GameObject("CheckPoint", typeof(RectTransform));
        var checkPoint = root.AddComponent<GUICheckPointProgress>();
        Picture(root, "Gift", "Sprites/UI/Gift");
        checkPoint.completeObject = Picture(root, "Reached", "Sprites/UI/Check").gameObject;
        return root;
    }

    // 07's header: the match-three header (read by the result window), with the event's view of it (read by the lose window).
    static GameObject BuildEventHeader()
    {
        var root = Scene04Environment.BuildHeader(matchThree: true);
        var header = root.GetComponent<HeaderUIViewController>();
        var eventHeader = root.AddComponent<HeaderUIEventViewController>();
        foreach (var field in typeof(HeaderUIViewController).GetFields())
            field.SetValue(eventHeader, field.GetValue(header));
        Bind(root, "", eventHeader);
        return root;
    }

    // The event level lost (MatchThree_Lose): the challenge's progress and the way back to its menu.
    static GameObject BuildLose()
    {
        var root = Window("CanvasGUILoseEvent", EnumWindowName.MatchThree_Lose);
        var view = root.AddComponent<CanvasGUILoseEventView>();
        var window = Child(root, "Window");
        Label(window, "Title", "Level failed");
        view.loseWindowAnimator = window.AddComponent<Animator>();
        view.progressBarWCheckPoints = ProgressBar(window);
        view.buttonBackToEnvironment = Button(window, "Continue", "Continue");
        var controller = root.AddComponent<CanvasGUILoseEventViewController>();
        Bind(root, "", controller).BindType = ZenjectBinding.BindTypes.AllInterfaces;
        return root;
    }

    // Giving up the play-on of an event level (MatchThree_Confirm_PlayOn): the tries left as flags, keep playing or give up.
    static GameObject BuildConfirmPlayOn()
    {
        var root = Window("CanvasGUIConfirmPlayOnEvent", EnumWindowName.MatchThree_Confirm_PlayOn);
        var view = root.AddComponent<CanvasGUIConfirmPlayOnEventView>();
        var window = Child(root, "Window");
        Label(window, "Title", "Give up? You will lose a try.");
        view.layoutElementContainer = Child(window, "Tries").transform;
        view.flagLayoutElementPrefab = Resources.Load<GameObject>(LifeFlagPrefab);
        view.buttonKeepPlaying = Button(window, "KeepPlaying", "Keep playing");
        view.buttonClose = Button(window, "Close", "Give up");
        var controller = root.AddComponent<CanvasGUIConfirmPlayOnEventViewController>();
        Bind(root, "", controller).BindType = ZenjectBinding.BindTypes.AllInterfaces;
        return root;
    }

    static GameObject BuildLifeFlag()
    {
        var root = new GameObject("LifeFlag");
        var flag = root.AddComponent<LifeBarLayoutElementViewController>();
        flag.animator = root.AddComponent<Animator>();
        flag.activeObject = Picture(root, "Full", "Sprites/UI/Flag").gameObject;
        flag.inactiveObject = Picture(root, "Empty", "Sprites/UI/FlagEmpty").gameObject;
        return root;
    }
}

// The On Click of a button that opens the loadout (UIOpenLoadout beside it), as the button's inspector would list it.
public class OpenLoadoutOnClick : MonoBehaviour
{
    void Awake() => GetComponent<Button>().onClick.AddListener(GetComponent<UIOpenLoadout>().OpenLoadoutWindow);
}
