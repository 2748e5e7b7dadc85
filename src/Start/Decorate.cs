// The home's decorate windows, laid out by UISettings: Decorate (state Decorate: one button per decoration choice
// with its name and price, Confirm, Cancel; the DecorateWindowController bound in the scene), DecorateEdit (state
// DecorateEdit: Back), the main menu's button into edit mode, the edit button over a decoration, and the long-tap fill bar.
using Fentaza.Dreamscapes;
using Fentaza.Dreamscapes.Environment.UI;
using Fentaza.Dreamscapes.UI;
using UnityEngine;
using UnityEngine.UI;
using static Compose;

public static class Decorate
{
    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
    static void Register()
    {
        EngineHost.RegisterPrefab("UI/Environment/Decorate", BuildDecorate);
        EngineHost.RegisterPrefab("UI/Environment/DecorateEdit", BuildDecorateEdit);
        EngineHost.RegisterPrefab("Environment/DecorateEditButton", BuildEditButton);
    }

    static GameObject BuildDecorate()
    {
        var root = Window("Decorate", EnumWindowName.Decorate);
        root.AddComponent<CanvasGroup>();
        var controller = root.AddComponent<DecorateWindowController>();
        var items = Child(root, "Items");
        var buttons = new System.Collections.Generic.List<Button>();
        // Three choice buttons, Item1 to Item3; buttons[i - 1] is the one just added, and its
        // Price label goes under it.
        for (int i = 1; i <= 3; i++)
        {
            buttons.Add(Button(items, "Item" + i, ""));
            Label(buttons[i - 1].gameObject, "Price", "");
        }
        // These strings must match DecorateWindowController's field names.
        EngineHost.SetField(controller, "itemButtons", buttons);
        EngineHost.SetField(controller, "buttonConfirm", Button(root, "Confirm", "Confirm"));
        EngineHost.SetField(controller, "buttonCancel", Button(root, "Cancel", "X"));
        // Empty id: bound without an identifier, unlike the constant canvas below.
        Bind(root, "", controller);
        return root;
    }

    static GameObject BuildDecorateEdit()
    {
        var root = Window("DecorateEdit", EnumWindowName.DecorateEdit);
        var controller = root.AddComponent<EnvironmentEditModeWindowController>();
        EngineHost.SetField(controller, "backButton", Areas.StateButton(root, "Back", EnumButtonBehavior.PopState, EnumState.None));
        return root;
    }

    // The main menu's button into edit mode.
    internal static void MainMenuButton(GameObject mainMenu) => Areas.StateButton(mainMenu, "Decorate", EnumButtonBehavior.GoToState, EnumState.DecorateEdit);

    static GameObject BuildEditButton()
    {
        var root = new GameObject("DecorateEditButton", typeof(DecorateEditButton));
        Button(root, "Edit", "Edit");
        return root;
    }

    // The fill bar that a long tap on a decoration fills (over the home's constant canvas, bound as "EnvironmentConstant").
    internal static void FillBar(GameObject ui)
    {
        // The canvas is bound by the id "EnvironmentConstant", and the bar is its child so it
        // draws on that canvas.
        var canvasObject = Child(ui, "EnvironmentConstant");
        var canvas = canvasObject.AddComponent<Canvas>();
        Bind(canvasObject, "EnvironmentConstant", canvas);
        var bar = Child(canvasObject, "DecorateFillBar", typeof(RectTransform));
        var fill = bar.AddComponent<Image>();
        // fillAmount shows only on a Filled image, so the long tap's progress needs this type.
        fill.type = Image.Type.Filled;
        var view = bar.AddComponent<NewDecorateFillBar>();
        EngineHost.SetField(view, "fillImage", fill);
        Bind(canvasObject, "", view);   // the bar hides itself on Awake
    }
}
