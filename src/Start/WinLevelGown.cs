// The win-level gown live event, as its prefabs would hold it (laid out by UISettings): at home its info window
// (WinLevel_Info: the time left, the start, end or expired gown, Let's go to the loadout); in 05-Match-Three its progress
// window (WinLevel_Progress_Bar: the wins on a bar with a checkpoint per reward, each with its rewards behind a toggle,
// and a gown piece per checkpoint reached).
using Fentaza.Dreamscapes.UI;
using UnityEngine;
using UnityEngine.UI;
using static Compose;

public static class WinLevelGown
{
    const string CheckPointPrefab = "UI/MatchThree/WinLevelCheckPoint";

    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
    static void Register()
    {
        EngineHost.RegisterPrefab("UI/Environment/WinLevelInfo", BuildInfo);
        EngineHost.RegisterPrefab("UI/MatchThree/WinLevelProgress", BuildProgress);
        EngineHost.RegisterPrefab(CheckPointPrefab, BuildCheckPoint);
    }

    static GameObject BuildInfo()
    {
        var root = Window("WinLevelInfo", EnumWindowName.WinLevel_Info);
        var view = root.AddComponent<WinLevelGownInfoWindowView>();
        var window = Child(root, "Window");
        view.timer = Child(window, "Timer").AddComponent<UITimer>();
        view.timer.textTimer = Label(view.timer.gameObject, "Text", "");
        view.gownObjectStart = Label(window, "Start", "Win levels to make the gown!").gameObject;
        view.gownObjectEnd = Label(window, "End", "You have made the gown!").gameObject;
        view.gownObjectExpired = Label(window, "Expired", "The gown event is over.").gameObject;
        view.uiOpenLoadout = root.AddComponent<UIOpenLoadout>();
        view.buttonLetsGo = Button(window, "LetsGo", "Let's go");
        Lives.StateButton(Button(window, "Close", "X").gameObject, EnumButtonBehavior.PopState, EnumState.None);
        root.AddComponent<WinLevelGownInfoWindowViewController>();
        return root;
    }

    static GameObject BuildProgress()
    {
        var root = Window("WinLevelProgress", EnumWindowName.WinLevel_Progress_Bar);
        var view = root.AddComponent<WinLevelGownWindowView>();
        var window = Child(root, "Window");
        view.timer = Child(window, "Timer").AddComponent<UITimer>();
        view.timer.textTimer = Label(view.timer.gameObject, "Text", "");
        view.progressSlider = Child(window, "Progress").AddComponent<Slider>();
        view.checkPointContainer = Child(view.progressSlider.gameObject, "CheckPoints").transform;
        view.checkPointPrefab = Resources.Load<GameObject>(CheckPointPrefab);
        view.toggleGroupGift = window.AddComponent<ToggleGroup>();
        var gown = Child(window, "Gown");
        view.gownLevelObjects = new AnimatorOnOff[3];
        for (int i = 0; i < view.gownLevelObjects.Length; i++)
        {
            view.gownLevelObjects[i] = Picture(gown, "Piece" + (i + 1), "Sprites/WinLevel/Gown" + (i + 1)).gameObject.AddComponent<AnimatorOnOff>();
            view.gownLevelObjects[i].animator = view.gownLevelObjects[i].gameObject.AddComponent<Animator>();
        }
        root.AddComponent<WinLevelGownWindowViewController>();
        return root;
    }

    // A checkpoint: the wins it needs, reached or not, and its rewards shown by its toggle.
    static GameObject BuildCheckPoint()
    {
        var root = new GameObject("CheckPoint", typeof(RectTransform));
        var checkPoint = root.AddComponent<GUIRewardedCheckPointProgress>();
        checkPoint.textProgress = Label(root, "Wins", "");
        checkPoint.completeObject = Picture(root, "Reached", "Sprites/UI/Check").gameObject;
        checkPoint.incompleteObject = Picture(root, "Gift", "Sprites/UI/Gift").gameObject;
        checkPoint.toggleOpenInfo = Child(root, "Info").AddComponent<Toggle>();
        checkPoint.infoPanel = Child(root, "Rewards");
        checkPoint.infoPanel.SetActive(false);
        checkPoint.rewardContainer = checkPoint.infoPanel.transform;
        checkPoint.rewardLayoutElementPrefab = Resources.Load<GameObject>(Reward.ItemPrefab);
        return root;
    }
}
