// The "01-Disclaimer" scene composed in code: its SceneContext, event system and the disclaimer controller with its windows.
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Zenject;

public static class Scene01Disclaimer
{
    /// <summary>
    /// Runs before the first scene loads, so Build is registered under the name "01-Disclaimer"
    /// before any scene of that name is requested; nothing is built at this point.
    /// </summary>
    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
    static void Register() => EngineHost.RegisterScene("01-Disclaimer", Build);

    /// <summary>
    /// Builds the scene in a fixed order: context and event system, then the canvas carrying the
    /// controller, then the six views as children, each starting hidden, and last the controller's
    /// references, which are filled only once every view exists.
    /// </summary>
    static void Build()
    {
        new GameObject("SceneContext").AddComponent<SceneContext>();
        new GameObject("EventSystem").AddComponent<EventSystem>();

        var canvas = new GameObject("Canvas", typeof(RectTransform));
        canvas.AddComponent<Canvas>().renderMode = RenderMode.ScreenSpaceOverlay;
        canvas.AddComponent<CanvasScaler>();
        canvas.AddComponent<GraphicRaycaster>();
        var controller = canvas.AddComponent<DisclaimerSceneController>();

        // Window returns the inactive window object itself, so the window component and its two
        // buttons are added onto and under that same hidden object.
        var disclaimer = Window(canvas, "DisclaimerWindow", "Disclaimer/Title", "Disclaimer/Message").AddComponent<UIDisclaimerWindow>();
        disclaimer.okButton = Compose.LocalizedButton(disclaimer.gameObject, "OK", "Common/OK");
        disclaimer.closeButton = Compose.LocalizedButton(disclaimer.gameObject, "Close", "Common/Close");

        var warning = Window(canvas, "WarningWindow", "Warning/Title", "Warning/Message").AddComponent<UIWarningWindow>();
        warning.okButton = Compose.LocalizedButton(warning.gameObject, "OK", "Common/OK");
        warning.closeButton = Compose.LocalizedButton(warning.gameObject, "Close", "Common/Close");

        var suggestion = Window(canvas, "SuggestionWindow", "Suggestion/Title", "Suggestion/Message").AddComponent<UISuggestionWindow>();
        suggestion.gotoSettingsButton = Compose.LocalizedButton(suggestion.gameObject, "GoToSettings", "Suggestion/GoToSettings");
        suggestion.closeButton = Compose.LocalizedButton(suggestion.gameObject, "Close", "Common/Close");

        // The language window: one toggle per language under "Languages"; OK / Close also close the window (scene wiring).
        var languageGo = Window(canvas, "ChangeLanguageWindow", "ChangeLanguage/Title", null);
        // The null message term makes Window skip the Message label, and the ToggleGroup on the
        // window object is the same group handed to the component as toggleLanguageGroup.
        var toggleGroup = languageGo.AddComponent<ToggleGroup>();
        var language = languageGo.AddComponent<UIChangeLanguageWindow>();
        language.toggleLanguageGroup = toggleGroup;
        language.layoutElementContainer = Child(languageGo, "Languages").transform;
        // The element prefab comes from EngineHost.BuildPrefab with the LanguageElement factory
        // below, not from a resource path.
        language.changeLanguageLayoutElementPrefab = EngineHost.BuildPrefab(LanguageElement);
        language.buttonOK = Compose.LocalizedButton(languageGo, "OK", "Common/OK");
        language.buttonClose = Compose.LocalizedButton(languageGo, "Close", "Common/Close");
        // These listeners only deactivate the window object, and they are added next to anything
        // the window component itself attaches to the same buttons.
        language.buttonOK.onClick.AddListener(() => languageGo.SetActive(false));
        language.buttonClose.onClick.AddListener(() => languageGo.SetActive(false));

        // The quit confirmation: shown and hidden through its own canvas.
        var quitGo = Child(canvas, "QuitConfirmation");
        var quit = quitGo.AddComponent<SplashQuitConfirmationViewController>();
        // Hiding is done by disabling this nested Canvas rather than deactivating quitGo, so the
        // object and its view controller stay active while nothing is drawn.
        quit.canvas = quitGo.AddComponent<Canvas>();
        // A nested Canvas needs its own GraphicRaycaster for its buttons to receive clicks.
        quitGo.AddComponent<GraphicRaycaster>();
        quit.canvas.enabled = false;
        Compose.Localized(quitGo, "Message", "Quit/Message");
        quit.buttonOk = Compose.LocalizedButton(quitGo, "OK", "Common/OK");
        quit.buttonCancel = Compose.LocalizedButton(quitGo, "Cancel", "Common/Cancel");
        quit.buttonClose = Compose.LocalizedButton(quitGo, "Close", "Common/Close");

        var spinner = Child(canvas, "WidgetSpinner");
        spinner.AddComponent<Image>();
        Compose.Localized(spinner, "Text", "Common/Loading");
        // Starts inactive, and the controller receives this GameObject itself rather than a
        // component.
        spinner.SetActive(false);

        controller.disclaimerWindow = disclaimer;
        controller.warningWindow = warning;
        controller.suggestionWindow = suggestion;
        controller.quitConfirmationViewController = quit;
        controller.changeLanguageWindow = language;
        controller.widgetSpinner = spinner;
    }

    // A window (hidden until its state shows it) with its title and message.
    static GameObject Window(GameObject parent, string name, string titleTerm, string messageTerm)
    {
        // Each window gets an Image on its root and a localized title before it is deactivated, so
        // the caller always receives it hidden.
        var go = Child(parent, name);
        go.AddComponent<Image>();
        Compose.Localized(go, "Title", titleTerm);
        if (messageTerm != null) Compose.Localized(go, "Message", messageTerm);
        go.SetActive(false);
        return go;
    }

    static GameObject LanguageElement()
    {
        // Returned active and without a parent, with only the Selected panel starting hidden.
        var go = new GameObject("LanguageElement", typeof(RectTransform));
        var toggle = go.AddComponent<Toggle>();
        var element = go.AddComponent<UIChangeLanguageLayoutElement>();
        element.toggleLanguage = toggle;
        element.imageLanguageIcon = Child(go, "Icon").AddComponent<Image>();
        element.textLanguageName = Child(go, "Name").AddComponent<Text>();
        element.activePanel = Child(go, "Selected");
        element.inactivePanel = Child(go, "NotSelected");
        // The Toggle's graphic is the Selected panel's Image, so Toggle shows or fades that image
        // with its isOn state.
        toggle.graphic = element.activePanel.AddComponent<Image>();
        element.activePanel.SetActive(false);
        return go;
    }


    /// <summary>
    /// Every child built here is a UI object with a RectTransform, created through Compose.Child.
    /// </summary>
    static GameObject Child(GameObject parent, string name) => Compose.Child(parent, name, typeof(RectTransform));
}
