// The reward window (state MainMenu_Reward, laid out by UISettings in 04-Environment and 05-Match-Three): the title and
// what was granted (one item per reward: its icon and amount), and Tap to continue, which goes back where the player was.
using Fentaza.Dreamscapes.UI;
using UnityEngine;
using UnityEngine.UI;
using static Compose;

public static class Reward
{
    public const string ItemPrefab = "UI/Common/RewardItem";

    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
    static void Register()
    {
        EngineHost.RegisterPrefab("UI/Common/Reward", BuildReward);
        EngineHost.RegisterPrefab(ItemPrefab, BuildItem);
    }

    static GameObject BuildReward()
    {
        var root = Window("Reward", EnumWindowName.MainMenu_Reward);
        var view = root.AddComponent<RewardWindowView>();
        var window = Child(root, "Window");
        view.textTitle = Label(window, "Title", "");
        view.rewardLayoutElementContainer = Child(window, "Rewards").transform;
        view.rewardLayoutPrefab = Resources.Load<GameObject>(ItemPrefab);
        view.buttonTapToContinue = Button(window, "Continue", "Tap to continue");
        root.AddComponent<RewardWindowViewController>();
        return root;
    }

    // One granted reward: its icon and "xN".
    static GameObject BuildItem()
    {
        var root = new GameObject("Reward");
        var item = root.AddComponent<DayCompleteRewardViewController>();
        EngineHost.SetField(item, "rewardImage", Child(root, "Icon").AddComponent<Image>());
        EngineHost.SetField(item, "rewardAmountText", Label(root, "Amount", ""));
        return root;
    }
}
