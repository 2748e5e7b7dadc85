// The rewarded-ad windows (laid out by UISettings): WatchAds in 04-Environment (the ads widget's offer of coins or a life:
// watch, cancel, close) and WatchAds_Booster in 04-Environment and 05-Match-Three (the loadout's Bonus: extra moves for
// a video).
using Fentaza.Dreamscapes.UI;
using UnityEngine;
using static Compose;

/// <summary>
/// Builds both rewarded-ad windows in code with the Compose helpers and registers each builder with
/// EngineHost under a prefab path.
/// </summary>
public static class Ads
{
    /// <summary>
    /// Unity runs this before the first scene loads, so both paths are registered before scene code
    /// can ask for them.
    /// </summary>
    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
    static void Register()
    {
        EngineHost.RegisterPrefab("UI/Environment/WatchAds", BuildWatchAds);
        EngineHost.RegisterPrefab("UI/Common/WatchAdsBooster", BuildWatchAdsBooster);
    }

    static GameObject BuildWatchAds()
    {
        // Window gives the root its Canvas, raycaster and a UIWindowBehaviour named WatchAds; the
        // controller is added only after every view field is set.
        var root = Window("WatchAds", EnumWindowName.WatchAds);
        var view = root.AddComponent<WatchAdsWindowView>();
        var window = Child(root, "Window");
        Label(window, "Title", "Free reward");
        view.iconCoin = Child(window, "CoinIcon");
        view.textCoin = Label(window, "CoinText", "Watch a video to get free coins!").gameObject;
        view.iconHeart = Child(window, "LifeIcon");
        view.textHeart = Label(window, "LifeText", "Watch a video to get a free life!").gameObject;
        view.watchMoreText = Label(window, "WatchMore", "Watch another video for more!").gameObject;
        view.buttonOK = Button(window, "Watch", "Watch");
        view.buttonCancel = Button(window, "Cancel", "No, thanks");
        view.buttonClose = Button(window, "Close", "X");
        root.AddComponent<WatchAdsWindowViewController>();
        return root;
    }

    static GameObject BuildWatchAdsBooster()
    {
        // Same window frame as WatchAds, named WatchAds_Booster, with no coin or life parts.
        var root = Window("WatchAdsBooster", EnumWindowName.WatchAds_Booster);
        var view = root.AddComponent<WatchAdsBoosterWindowView>();
        var window = Child(root, "Window");
        Label(window, "Title", "Watch a video to start with extra moves!");
        view.offeredBonus = Child(window, "Offered").transform;
        // Loaded from the path Loadout registers its BuildBonus under, so this window shows the
        // same bonus element as the level loadout.
        view.boosterRvBonusPrefab = Resources.Load<GameObject>("UI/Common/LoadoutBonus");
        view.buttonOK = Button(window, "Watch", "Watch");
        view.buttonCancel = Button(window, "Cancel", "No, thanks");
        view.buttonClose = Button(window, "Close", "X");
        root.AddComponent<WatchAdsBoosterWindowViewController>();
        return root;
    }
}
