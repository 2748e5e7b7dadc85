// The shared windows every scene with the UI framework lists in UISettings (02-Splash, 04-Environment, 05-Match-Three; the
// event scenes may list them too): the Modal (state Modal: the message "UI-new/modal/<id>", Yes, No, Close) and the
// blocker (state Transition_BlockerModal: a full-screen panel that takes the taps while a request runs).
// Prefab paths: Modal.Prefab, Modal.BlockerPrefab.
using Fentaza.Dreamscapes.UI;
using UnityEngine;
using UnityEngine.UI;
using static Compose;

public static class Modal
{
    public const string Prefab = "UI/Common/Modal";
    public const string BlockerPrefab = "UI/Common/BlockerModal";

    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
    static void Register()
    {
        EngineHost.RegisterPrefab(Prefab, BuildModal);
        EngineHost.RegisterPrefab(BlockerPrefab, BuildBlocker);
    }

    static GameObject BuildModal()
    {
        var root = Window("Modal", EnumWindowName.Modal);
        var view = root.AddComponent<ModalViewController>();
        var window = Child(root, "Window");
        view.textMessage = Label(window, "Message", "");
        view.buttonYes = LocalizedButton(window, "Yes", "Common/Yes");
        view.buttonNo = LocalizedButton(window, "No", "Common/No");
        view.buttonClose = Button(window, "Close", "X");
        return root;
    }

    static GameObject BuildBlocker()
    {
        var root = Window("BlockerModal", EnumWindowName.Transition_BlockerModal);
        Child(root, "Blocker").AddComponent<Image>();
        Label(root, "Text", "Please wait...");
        return root;
    }
}
