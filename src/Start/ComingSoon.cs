// The Coming Soon window of 04-Environment (state MainMenu_ComingSoon, laid out by UISettings): shown by the footer's Play
// past the last level or its quest book after the last quest, with the note and banner of that reason; Check Facebook
// opens the game's page, Close goes back.
using Fentaza.Dreamscapes.UI;
using UnityEngine;
using static Compose;

public static class ComingSoon
{
    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
    static void Register() => EngineHost.RegisterPrefab("UI/Environment/ComingSoon", Build);

    static GameObject Build()
    {
        var root = Window("ComingSoon", EnumWindowName.ComingSoon);
        var view = root.AddComponent<ComingSoonView>();
        var window = Child(root, "Window");
        Label(window, "Title", "Coming soon!");
        view.bannerLevel = Child(window, "BannerLevel");
        view.textInfoLevel = Label(window, "InfoLevel", "You have played every level. New levels are coming soon!").gameObject;
        view.bannerQuest = Child(window, "BannerQuest");
        view.textInfoQuest = Label(window, "InfoQuest", "You have finished every quest. New quests are coming soon!").gameObject;
        view.buttonCheckFacebook = Button(window, "CheckFacebook", "Check Facebook");
        view.buttonClose = Button(window, "Close", "X");
        root.AddComponent<ComingSoonViewController>();
        return root;
    }
}
