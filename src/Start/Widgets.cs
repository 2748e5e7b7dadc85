// The widget bar of the home (window Widget, shown with the MainMenu state; laid out by UISettings): WidgetWindowView with
// its two columns (left: rewards, ads, win streak; right: offers, events, lives inbox, daily deal) and the element prefabs
// it instantiates: standard (timer, reward, special offer packs), rewarded ads (coin or life), event (periodic challenge),
// win streak, lives inbox and daily deal. Prefab path of the bar: Widgets.Prefab.
using UnityEngine;
using UnityEngine.UI;
using static Compose;

public static class Widgets
{
    /// <summary>
    /// Registration key of the bar. It is public so code outside this class can refer to it, while
    /// BuildBar is the builder registered under it.
    /// </summary>
    public const string Prefab = "UI/Common/Widget";

    /// <summary>
    /// The element paths registered here are the same strings BuildBar passes to Resources.Load, so
    /// a path changed in one place must be changed in the other.
    /// </summary>
    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
    static void Register()
    {
        EngineHost.RegisterPrefab(Prefab, BuildBar);
        EngineHost.RegisterPrefab("UI/Common/WidgetElement", BuildStandard);
        EngineHost.RegisterPrefab("UI/Common/WidgetAds", BuildAds);
        // The event and win-streak widgets share one builder; the type arguments pick which view
        // and controller components go on the root, within the constraints BuildEvent declares.
        EngineHost.RegisterPrefab("UI/Common/WidgetEvent", () => BuildEvent<WidgetEventLayoutElementView, WidgetLayoutElementViewController>("WidgetEvent"));
        EngineHost.RegisterPrefab("UI/Common/WidgetWinStreak", () => BuildEvent<WidgetWinStreakLayoutElementView, WidgetWinStreakLayoutElementViewController>("WidgetWinStreak"));
        EngineHost.RegisterPrefab("UI/Common/WidgetLivesInbox", BuildLivesInbox);
        EngineHost.RegisterPrefab("UI/Common/WidgetDailyDeal", BuildDailyDeal);
    }

    static GameObject BuildBar()
    {
        var root = Window("Widget", Fentaza.Dreamscapes.UI.EnumWindowName.Widget);
        var view = root.AddComponent<WidgetWindowView>();
        // Index 0 is the Left column and index 1 the Right one, in the order WidgetWindowView
        // receives them.
        view.widgetLayoutElementContainer = new[] { Child(root, "Left").transform, Child(root, "Right").transform };
        view.widgetLayoutElementPrefab = Resources.Load<GameObject>("UI/Common/WidgetElement");
        view.widgetLayoutElementRewardedAdsPrefab = Resources.Load<GameObject>("UI/Common/WidgetAds");
        view.widgetLayoutElementPeriodicChallengePrefab = Resources.Load<GameObject>("UI/Common/WidgetEvent");
        view.widgetLayoutElementWinStreakPrefab = Resources.Load<GameObject>("UI/Common/WidgetWinStreak");
        view.widgetLayoutElementSocialInboxPrefab = Resources.Load<GameObject>("UI/Common/WidgetLivesInbox");
        view.widgetLayoutElementDailyDealPrefab = Resources.Load<GameObject>("UI/Common/WidgetDailyDeal");
        // The controller goes on only after every view field is set. Unity runs a component's
        // Awake inside AddComponent on an active object, so anything it reads there is already in
        // place.
        root.AddComponent<WidgetWindowViewController>();
        return root;
    }

    // A reward, special offer (one picture per pack size) or other widget with its timer.
    static GameObject BuildStandard()
    {
        var root = new GameObject("Widget");
        var view = root.AddComponent<WidgetLayoutElementView>();
        view.buttonWidget = Button(root);
        view.timerObject = Child(root, "Timer");
        view.textTimer = Label(view.timerObject, "Text", "");
        view.widgetReward = Child(root, "Reward");
        // Three pack pictures, Offer1 to Offer3, held at indexes 0 to 2.
        view.widgetSpecialOffer = new[] { Child(root, "Offer1"), Child(root, "Offer2"), Child(root, "Offer3") };
        root.AddComponent<WidgetLayoutElementViewController>();
        return root;
    }

    static GameObject BuildAds()
    {
        var root = new GameObject("WidgetAds");
        var view = root.AddComponent<WidgetAdsLayoutElementView>();
        view.buttonWidgetAds = Button(root);
        // Only the label's GameObject is kept, so the view can turn each whole label on or off;
        // one is for coins and one is for a life.
        view.widgetCoin = Label(root, "Coin", "Free coins").gameObject;
        view.widgetLife = Label(root, "Life", "Free life").gameObject;
        root.AddComponent<WidgetAdsLayoutElementViewController>();
        return root;
    }

    /// <summary>
    /// The constraints let one body fill buttonWidget, timerObject and textTimer for any view
    /// derived from WidgetEventLayoutElementView.
    /// </summary>
    static GameObject BuildEvent<TView, TController>(string name) where TView : WidgetEventLayoutElementView where TController : WidgetLayoutElementViewController
    {
        var root = new GameObject(name);
        var view = root.AddComponent<TView>();
        view.buttonWidget = Button(root);
        view.timerObject = Child(root, "Timer");
        view.textTimer = Label(view.timerObject, "Text", "");
        root.AddComponent<TController>();
        return root;
    }

    static GameObject BuildLivesInbox()
    {
        var root = new GameObject("WidgetLivesInbox");
        // Here the controller component itself holds the button and indicator fields, so no
        // separate view or controller is added. Daily deal below follows the same pattern.
        var view = root.AddComponent<WidgetLivesLayoutElementViewController>();
        view.buttonWidgetLives = Button(root);
        Label(root, "Text", "Inbox");
        view.indicator = Child(root, "Indicator").transform;
        return root;
    }

    static GameObject BuildDailyDeal()
    {
        var root = new GameObject("WidgetDailyDeal");
        var view = root.AddComponent<WidgetDailyDealLayoutElementViewController>();
        view.buttonWidgetDailyDeal = Button(root);
        Label(root, "Text", "Daily deal");
        return root;
    }
}
