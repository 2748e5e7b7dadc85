// The loadout and lose windows (prefabs of 04-Environment and 05-Match-Three, laid out by UISettings): the level loadout
// (Generic_Loadout: level, goals, pre-game booster toggles, Play/Try again, the rewarded-ad bonus), the not-enough-booster
// panel (MoreHammer: buy a booster with coins) and, in 05, the advice window shown when a level is lost (MatchThree_Advice).
using Fentaza.Dreamscapes;
using Fentaza.Dreamscapes.UI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using static Compose;

public static class Loadout
{
    const string BonusPrefab = "UI/Common/LoadoutBonus";

    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
    static void Register()
    {
        EngineHost.RegisterPrefab("UI/Common/Loadout", BuildLoadout);
        EngineHost.RegisterPrefab("UI/Common/NotEnoughBooster", BuildNotEnoughBooster);
        EngineHost.RegisterPrefab(BonusPrefab, BuildBonus);
        EngineHost.RegisterPrefab("UI/MatchThree/Advice", BuildAdvice);
    }

    // The levels' loadout, with the win streak's buff slot.
    static GameObject BuildLoadout()
    {
        var loadout = BuildLoadout<CanvasGUILoadoutBooster>();
        WinStreak.BuffSlot(loadout.transform.Find("Window").gameObject);
        return loadout.gameObject;
    }

    // The loadout window with its view T (the periodic challenge's, CanvasGUILoadoutEvent, adds its progress bar).
    internal static T BuildLoadout<T>() where T : CanvasGUILoadoutBooster
    {
        var root = Window("CanvasGUILoadoutBooster", EnumWindowName.Loadout);
        var loadout = root.AddComponent<T>();
        loadout.buttonBlocker = Button(Child(root, "Blocker"));
        var window = Child(root, "Window");
        loadout.textLevelName = Label(window, "Title", "");
        loadout.normalPanelSet = Child(window, "Normal");
        loadout.hardPanelSet = Label(window, "Hard", "Hard level").gameObject;
        Label(window, "GoalsCaption", "Goals");
        loadout.goalPanelListContainer = Child(window, "Goals").transform;
        loadout.goalPanelPrefab = Resources.Load<GameObject>("UI/MatchThree/PanelGoalIntro");
        var boosters = Child(window, "Boosters");
        loadout.toggleBoosters = new[]
        {
            Toggle(boosters, "StripeArea"), Toggle(boosters, "Rainbow"), Toggle(boosters, "DoubleFlying"),
        };
        loadout.panelLoseHeart = Label(window, "LoseHeart", "-1 life").gameObject;
        loadout.buttonPlay = Button(Child(window, "Play"));
        loadout.textPlay = Label(loadout.buttonPlay.gameObject, "Text", "Play");
        loadout.textTryAgain = Label(loadout.buttonPlay.gameObject, "TryAgain", "Try again");
        loadout.buttonClose = Button(window, "Close", "X");
        loadout.buttonBonus = Button(window, "Bonus", "Watch an ad for a bonus");
        loadout.buttonBonusController = loadout.buttonBonus.gameObject.AddComponent<GUILoadoutRewardedVideo>();
        loadout.offeredBonus = Child(loadout.buttonBonus.gameObject, "Offered").transform;
        loadout.activatedBonus = Child(window, "ActiveBonus").transform;
        loadout.boosterRvBonusPrefab = Resources.Load<GameObject>(BonusPrefab);
        loadout.eventOnPlayClick = new UnityEvent();
        loadout.eventOnCloseClick = new UnityEvent();
        Bind(root, "", loadout);
        return loadout;
    }

    // A pre-game booster toggle: the booster's icon and how many the player has (Booster Data under Resources).
    static GUIToggleBooster Toggle(GameObject parent, string booster)
    {
        var go = Child(parent, booster);
        go.AddComponent<Image>();
        go.AddComponent<Toggle>();
        var toggle = go.AddComponent<GUIToggleBooster>();
        toggle.boosterData = Resources.Load<BoosterData>("ScriptableObject/Booster Data/" + booster);
        toggle.boosterIcon = Child(go, "Icon").AddComponent<Image>();
        toggle.textAmount = Label(go, "Amount", "");
        return toggle;
    }

    // The rewarded-ad bonus of the loadout (extra moves).
    static GameObject BuildBonus()
    {
        var root = new GameObject("Bonus");
        var view = root.AddComponent<WinStreakBonusLayoutElementViewController>();
        view.imageReward = Child(root, "Icon").AddComponent<Image>();
        view.textRewardAmount = Label(root, "Amount", "");
        return root;
    }

    static GameObject BuildNotEnoughBooster()
    {
        var root = Window("GUIPanelNotEnoughBooster", EnumWindowName.MoreHammer);
        var panel = root.AddComponent<GUIPanelNotEnoughBooster>();
        var window = Child(root, "Window");
        Label(window, "Title", "Not enough boosters");
        panel.boosterImage = Child(window, "Booster").AddComponent<Image>();
        panel.adviceText = Label(window, "Advice", "");
        panel.buttonBuy = Button(Child(window, "Buy"));
        panel.textCost = Label(panel.buttonBuy.gameObject, "Cost", "");
        panel.buttonClose = Button(window, "Close", "X");
        panel.eventOnClose = new UnityEvent();
        Bind(root, "", panel);
        return root;
    }

    // The lost level's window: a booster advised for the next try (use it, or buy it with coins) and Close to the
    // loadout's retry.
    static GameObject BuildAdvice()
    {
        var root = Window("CanvasGUIAdviceWindow", EnumWindowName.MatchThree_Advice);
        var advice = root.AddComponent<CanvasGUIAdviceWindow>();
        var window = Child(root, "Window");
        Label(window, "Title", "Level failed");
        advice.boosterImage = Child(window, "Booster").AddComponent<Image>();
        advice.informationText = Label(window, "Advice", "");
        advice.textBoosterAmount = Label(window, "Amount", "");
        advice.buttonBuy = Button(Child(window, "Buy"));
        advice.buySection = Child(advice.buttonBuy.gameObject, "BuySection");
        advice.textCost = Label(advice.buySection, "Cost", "");
        advice.useSection = Label(advice.buttonBuy.gameObject, "UseSection", "Use").gameObject;
        advice.buttonClose = Button(window, "Close", "X");
        advice.eventOnClose = new UnityEvent();
        Bind(root, "", advice);
        return root;
    }
}
