// The lives window of 04-Environment (state Lives, laid out by UISettings): how many lives, the countdown to the next one,
// refill with coins, ask/send lives, the full/unlimited notes and Close; and the header's life button that opens it.
using Fentaza.Dreamscapes.UI;
using UnityEngine;
using static Compose;

public static class Lives
{
    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
    static void Register()
    {
        EngineHost.RegisterPrefab("UI/Environment/Lives", BuildLives);
    }

    // Makes the header's life display a button that goes to the lives window.
    public static void HeaderButton(GameObject life)
    {
        StateButton(life, EnumButtonBehavior.GoToState, EnumState.Lives);
    }

    static GameObject BuildLives()
    {
        var root = Window("Lives", EnumWindowName.Lives);
        var view = root.AddComponent<LivesViewController>();
        var window = Child(root, "Window");
        Label(window, "Title", "Lives");
        view.lifeAmountLabel = Label(window, "Count", "");
        view.timeToNextLife = Child(window, "NextLife");
        Label(view.timeToNextLife, "Caption", "Next life in");
        view.lifeCountdownLabel = Label(view.timeToNextLife, "Countdown", "");
        view.textInfoFullLives = Label(window, "Full", "Your lives are full!");
        view.textInfoUnlimitedLives = Label(window, "Unlimited", "Unlimited lives!");
        view.imageUnlimitedIcon = Child(window, "UnlimitedIcon").AddComponent<UnityEngine.UI.Image>();
        view.textInfoAskSendLives = Label(window, "AskSendInfo", "Ask your friends for lives");
        view.buyButton = Button(window, "Refill", "Refill");
        view.buyPriceText = Label(view.buyButton.gameObject, "Price", "");
        view.askLifeButton = Button(window, "Ask", "Ask friends");
        view.sendLifeButton = Button(window, "Send", "Send lives");
        StateButton(Button(window, "Close", "X").gameObject, EnumButtonBehavior.PopState, EnumState.None);
        return root;
    }

    internal static void StateButton(GameObject go, EnumButtonBehavior behavior, EnumState target)
    {
        var button = go.GetComponent<UnityEngine.UI.Button>() ?? Button(go);
        var behaviour = go.AddComponent<UIButtonBehaviour>();
        behaviour.button = button;
        behaviour.stateTransitionBehavior = behavior;
        behaviour.targetState = target;
    }
}
