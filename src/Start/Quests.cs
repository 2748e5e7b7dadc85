// The home's not-enough-stars window (state Encyclopedia_NotEnoughDust, laid out by UISettings): what the quest book shows
// when Go is pressed without the stars the quest costs; Close goes back to the quest book.
using Fentaza.Dreamscapes.UI;
using UnityEngine;
using static Compose;

public static class Quests
{
    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
    static void Register()
    {
        EngineHost.RegisterPrefab("UI/Environment/NotEnoughDust", BuildNotEnoughDust);
    }

    static GameObject BuildNotEnoughDust()
    {
        var root = Window("NotEnoughDust", EnumWindowName.NotEnoughDust);
        var window = Child(root, "Window");
        Label(window, "Title", "Not enough stars");
        Label(window, "Info", "Play levels to earn stars!");
        var close = Button(window, "Close", "X");
        var behaviour = close.gameObject.AddComponent<UIButtonBehaviour>();
        behaviour.button = close;
        behaviour.stateTransitionBehavior = EnumButtonBehavior.PopState;
        behaviour.targetState = EnumState.None;
        return root;
    }
}
