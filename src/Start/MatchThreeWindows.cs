// Windows of 05-Match-Three laid out by UISettings (prefabs as the scene's UI would hold them): the quit window
// (MatchThree_Quit: the goals left, Close / Continue back to the level, Quit to the lose path) and the out-of-moves window
// (MatchThree_OutOfMoves: play on with extra moves for coins, or give up).
using Fentaza.Dreamscapes.UI;
using UnityEngine;
using static Compose;

public static class MatchThreeWindows
{
    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
    static void Register()
    {
        EngineHost.RegisterPrefab("UI/MatchThree/Quit", BuildQuit);
        EngineHost.RegisterPrefab("UI/MatchThree/OutOfMoves", BuildOutOfMoves);
    }

    static GameObject BuildQuit()
    {
        var root = Window("CanvasGUIQuitMatchThree", EnumWindowName.MatchThree_Quit);
        var quit = root.AddComponent<CanvasGUIQuitMatchThree>();
        var window = Child(root, "Window");
        Label(window, "Title", "Quit level?");
        quit.goalPanelListContainer = Child(window, "Goals").transform;
        quit.goalPanelPrefab = Resources.Load<GameObject>("UI/MatchThree/PanelGoalIntro");
        quit.textInfoLocalization = Localized(window, "Info", "UI-new/quit/window/info").GetComponent<I2.Loc.Localize>();
        quit.buttonClose = Button(window, "Close", "X");
        quit.buttonContinue = Button(window, "Continue", "Continue");
        quit.buttonQuit = Button(window, "Quit", "Quit");
        Bind(root, "", quit);
        return root;
    }

    static GameObject BuildOutOfMoves()
    {
        var root = Window("GUIPanelPlayOn", EnumWindowName.MatchThree_OutOfMoves);
        var playOn = root.AddComponent<GUIPanelPlayOn>();
        var window = Child(root, "Window");
        Label(window, "Title", "Out of moves!");
        playOn.textMoves = Label(window, "Moves", "");
        playOn.buttonPlayOn = Button(Child(window, "PlayOn"));
        Label(playOn.buttonPlayOn.gameObject, "Text", "Play on");
        playOn.textCost = Label(playOn.buttonPlayOn.gameObject, "Cost", "");
        playOn.buttonClose = Button(window, "Close", "X");
        Bind(root, "", playOn);
        return root;
    }
}
