// The win-streak live event ("bloom the flower") at home, as its prefabs would hold it: its window (WinStreak_Info, laid
// out by UISettings: time left, one element per tier with its rewards, the reached tier in bloom, Play to the loadout,
// Close) and the loadout's buff slot with the streak's icon.
using System.Linq;
using Fentaza.Dreamscapes;
using Fentaza.Dreamscapes.UI;
using UnityEngine;
using UnityEngine.UI;
using static Compose;

public static class WinStreak
{
    const string TierPrefab = "UI/Environment/WinStreakTier";
    const string BuffIconPrefab = "UI/Common/WinStreakBuffIcon";

    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
    static void Register()
    {
        EngineHost.RegisterPrefab("UI/Environment/WinStreak", BuildWindow);
        EngineHost.RegisterPrefab(TierPrefab, BuildTier);
        EngineHost.RegisterPrefab(BuffIconPrefab, BuildBuffIcon);
    }

    static GameObject BuildWindow()
    {
        var root = Window("WinStreak", EnumWindowName.WinStreak_Info);
        var view = root.AddComponent<WinStreakWindowView>();
        var window = Child(root, "Window");
        Label(window, "Title", "Win levels in a row to make the flower bloom!");
        view.timer = Child(window, "Timer").AddComponent<UITimer>();
        view.timer.textTimer = Label(view.timer.gameObject, "Text", "");
        view.layoutElementContainer = Child(window, "Tiers").transform;
        view.winStreakLayoutElementPrefab = Resources.Load<GameObject>(TierPrefab);
        view.openLoadout = root.AddComponent<UIOpenLoadout>();
        view.buttonPlay = Button(window, "Play", "Play");
        view.buttonClose = Button(window, "Close", "X");
        root.AddComponent<WinStreakWindowViewController>();
        return root;
    }

    // A tier: its flower (in bloom once reached) and, while not passed, its rewards.
    static GameObject BuildTier()
    {
        var root = new GameObject("Tier");
        var tier = root.AddComponent<WinStreakLayoutElementViewController>();
        tier.winStreakFlowerObject = Child(root, "Flower");
        tier.imageVariantFlowerActive = Flower(tier.winStreakFlowerObject);
        tier.winStreakCompleteObject = Label(root, "Complete", "Done").gameObject;
        tier.winStreakNormalObject = Child(root, "Normal");
        tier.winStreakDisabledObject = Child(root, "Disabled");
        tier.imageVariantFlowerInactive = Flower(tier.winStreakNormalObject);
        tier.layoutElementContainer = Child(root, "Rewards").transform;
        tier.layoutElementPrefab = Resources.Load<GameObject>("UI/Common/LoadoutBonus");
        return root;
    }

    // The flower of each tier, one picture per streak length.
    static ImageVariantSetter Flower(GameObject parent)
    {
        var flower = Child(parent, "Image").AddComponent<ImageVariantSetter>();
        flower.targetImage = flower.gameObject.AddComponent<Image>();
        flower.variants = new[] { 1, 2, 3 }.Select(i => Resources.Load<Sprite>("Sprites/WinStreak/Flower" + i)).ToArray();
        return flower;
    }

    // The loadout's slot that shows the streak's flower while the event runs.
    internal static void BuffSlot(GameObject parent)
    {
        var slot = Child(parent, "WinStreakBuff").AddComponent<WinStreakLoadoutBuffSlot>();
        slot.buffSlotContainer = slot.transform;
        slot.buffPrefab = Resources.Load<GameObject>(BuffIconPrefab);
    }

    static GameObject BuildBuffIcon()
    {
        var root = new GameObject("WinStreakBuffIcon");
        var icon = root.AddComponent<WinStreakBuffIcon>();
        icon.objectContainer = Child(root, "Flower");
        icon.imageVariantSetters = new[] { Flower(icon.objectContainer) };
        return root;
    }
}
