// Part of the 05-Match-Three composition: the tutorial overlay (CanvasTutorialStep: per layer its mask and graphic
// containers and black mask), the hint a guided swap shows, the hints of the hammer steps (level 3's gives the first
// wand, level 6's the sceptre, level 7's the urn, GiveBoosterOnEnable; each hides when a hammer is used), and the
// how-to-play window (MatchThree_HowToPlay: the board pieces' pages with Prev / Next, OK and Close).
using Fentaza.Dreamscapes.UI;
using UnityEngine;
using UnityEngine.UI;
using static Compose;

public static class MatchThreeTutorials
{
    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
    static void Register()
    {
        EngineHost.RegisterPrefab("Prefabs/MatchThree/Tutorial/SwapHint", () =>
        {
            var go = new GameObject("SwapHint");
            Label(go, "Text", "Swap the two tiles to make a line of three!");
            return go;
        });
        EngineHost.RegisterPrefab("Prefabs/MatchThree/Tutorial/HammerHint", () => HammerHint("HammerHint", "Here is a wand! Tap it, then the tile to smash.", GiftType.BOOSTER_SHOVEL));
        EngineHost.RegisterPrefab("Prefabs/MatchThree/Tutorial/SceptreHint", () => HammerHint("SceptreHint", "Here is a sceptre! Tap it, then a tile: its whole line goes.", GiftType.BOOSTER_SHOVEL_STRIPE));
        EngineHost.RegisterPrefab("Prefabs/MatchThree/Tutorial/UrnHint", () => HammerHint("UrnHint", "Here is an urn! Tap it, then a tile: the tiles around it go too.", GiftType.BOOSTER_SHOVEL_AREA));
        EngineHost.RegisterPrefab("UI/MatchThree/HowToPlay", BuildHowToPlay);
    }

    // The hint of a hammer step: it gives the hammer (GiveBoosterOnEnable) and hides when a hammer is used.
    static GameObject HammerHint(string name, string text, GiftType hammer)
    {
        var go = new GameObject(name);
        Label(go, "Text", text);
        var gift = go.AddComponent<GiveBoosterOnEnable>();
        gift.giftType = hammer;
        gift.giftMethod = GiftMethod.SET;
        go.AddComponent<HideTutorialAfterPlayerUseHammer>();
        return go;
    }

    public static CanvasTutorialStep BuildStep()
    {
        var go = new GameObject("CanvasTutorialStep");
        go.AddComponent<Canvas>();
        var step = go.AddComponent<CanvasTutorialStep>();
        foreach (var (layer, graphics) in new[] { ("Scaled", "containerAdditionalGraphicsScaled"), ("Constant", "containerAdditionalGraphicConstant"), ("World", "containerAdditonalGraphicWorld") })
        {
            EngineHost.SetField(step, "containerTransparentMask" + layer, Child(go, "Mask" + layer).transform);
            EngineHost.SetField(step, graphics, Child(go, "Graphics" + layer).transform);
            var black = Child(go, "BlackMask" + layer);
            black.AddComponent<Image>();
            EngineHost.SetField(step, "blackMask" + layer, black);
        }
        go.SetActive(false);
        return step;
    }

    static GameObject BuildHowToPlay()
    {
        var root = Window("CanvasGUITutorial", EnumWindowName.MatchThree_HowToPlay);
        var tutorial = root.AddComponent<CanvasGUITutorial>();
        var window = Child(root, "Window");
        Label(window, "Title", "How to play");
        tutorial.tutorialNameText = Label(window, "Name", "");
        tutorial.tutorialEntityImage = Child(window, "Icon").AddComponent<Image>();
        tutorial.tutorialImage = Child(window, "Picture").AddComponent<Image>();
        tutorial.tutorialDescriptionText = Label(window, "Description", "");
        tutorial.buttonPrev = Button(window, "Prev", "<");
        tutorial.buttonNext = Button(window, "Next", ">");
        tutorial.buttonOK = Button(window, "OK", "OK");
        tutorial.buttonClose = Button(window, "Close", "X");
        Bind(root, "", tutorial);
        return root;
    }
}
