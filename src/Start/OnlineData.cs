// The home's windows for the online data, laid out by UISettings in 04-Environment: the announcement (state
// MainMenu_Announcement: banner, close, don't show again, loading images), the daily reward (state DailyReward) and the
// daily deal (state DailyDeal: a row per deal with its rewards, price and Buy).
using Fentaza.Dreamscapes.UI;
using UnityEngine;
using UnityEngine.UI;
using static Compose;

public static class OnlineData
{
    /// <summary>
    /// Runs before the first scene loads, so each window's builder is registered under its path
    /// before any scene asks for it.
    /// </summary>
    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
    static void Register()
    {
        EngineHost.RegisterPrefab("UI/Environment/Announcement", BuildAnnouncement);
        EngineHost.RegisterPrefab("UI/Environment/DailyReward", BuildDailyReward);
        EngineHost.RegisterPrefab("UI/Environment/DailyDeal", BuildDailyDeal);
    }

    static GameObject BuildAnnouncement()
    {
        var root = Window("Announcement", EnumWindowName.MainMenu_Announcement);
        var window = Child(root, "Window");
        var view = root.AddComponent<AnnouncementView>();
        // The announcement picture is a child of the banner's button object, while both loading
        // images below are siblings in the window, outside the banner.
        view.buttonBanner = Button(Child(window, "Banner"));
        view.imageAnnouncement = Child(view.buttonBanner.gameObject, "Image").AddComponent<RawImage>();
        view.imageAnnouncementLoadingDark = Child(window, "LoadingDark").AddComponent<Image>();
        view.imageAnnouncementLoading = Child(window, "Loading").AddComponent<Image>();
        view.buttonClose = Button(window, "Close", "Close");
        view.buttonDontShow = Button(window, "DontShowAgain", "Don't show again");
        // The controller is added only after every view field above has been assigned.
        root.AddComponent<AnnouncementViewController>();
        return root;
    }

    static GameObject BuildDailyReward()
    {
        var root = Window("DailyReward", EnumWindowName.DailyReward);
        var window = Child(root, "Window");
        Label(window, "Title", "Daily reward");
        var controller = root.AddComponent<DailyRewardWindowViewController>();
        // The array is sized to exactly seven slots, one per day; index i gets the label named
        // "Day i+1", so textDays[0] is "Day 1" and textDays[6] is "Day 7".
        controller.textDays = new Text[7];
        for (int i = 0; i < 7; i++) controller.textDays[i] = Label(window, "Day " + (i + 1), "");
        controller.buttonCollect = Button(window, "Collect", "Collect");
        return root;
    }

    static GameObject BuildDailyDeal()
    {
        var root = Window("DailyDeal", EnumWindowName.DailyDeal);
        var window = Child(root, "Window");
        Label(window, "Title", "Daily deal");
        var controller = root.AddComponent<DailyDealWindowViewController>();
        controller.dealContainer = Child(window, "Deals").transform;
        // The deal row is a separate template built through EngineHost.BuildPrefab rather than a
        // child of this window; its Rewards, Price and Buy objects are found only by name, since
        // none is assigned to a field here.
        controller.dealPrefab = EngineHost.BuildPrefab(() =>
        {
            var row = new GameObject("Deal");
            Label(row, "Rewards", "");
            Label(row, "Price", "");
            Button(row, "Buy", "Buy");
            return row;
        });
        controller.buttonClose = Button(window, "Close", "Close");
        return root;
    }
}
