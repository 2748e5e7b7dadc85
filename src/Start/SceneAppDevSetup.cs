// The makers' "00-AppDevSetup" scene composed in code (start it with the player's --scene 00-AppDevSetup): its SceneContext
// with the AppDevSetupInstaller, and the environment choice (UISelectAppEnv: debugger toggle, Development / Sandbox /
// Staging / Production) under the AppDevSetupSceneController, which goes on to "Announcement Date Setter".
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Zenject;

/// <summary>
/// Composes two scenes in code instead of loading scene files. Register hands EngineHost a builder
/// for each scene name, and each builder creates that scene's objects from scratch.
/// </summary>
public static class SceneAppDevSetup
{
    /// <summary>
    /// BeforeSceneLoad makes Unity run Register once at startup, before the first scene loads, so
    /// both names are registered before any scene can be requested by name.
    /// </summary>
    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
    static void Register()
    {
        EngineHost.RegisterScene("00-AppDevSetup", Build);
        EngineHost.RegisterScene("Announcement Date Setter", BuildDateSetter);
    }

    static void Build()
    {
        var context = new GameObject("SceneContext").AddComponent<SceneContext>();
        // The installer sits on the context's own GameObject and is the only entry in the
        // installer list.
        context.Installers = new MonoInstaller[] { context.gameObject.AddComponent<AppDevSetupInstaller>() };
        var canvas = Canvas();

        var select = canvas.AddComponent<UISelectAppEnv>();
        select.toggleDebugger = Compose.Child(canvas, "Debugger", typeof(RectTransform)).AddComponent<Toggle>();
        Compose.Label(select.toggleDebugger.gameObject, "Label", "Debugger");
        // Each name makes a button named and labelled after it. The button is stored by reflection
        // in the field "button" plus the name, so "Sandbox" fills buttonSandbox. These four
        // strings must stay equal to UISelectAppEnv's field names.
        foreach (var env in new[] { "Development", "Sandbox", "Staging", "Production" })
            EngineHost.SetField(select, "button" + env, Compose.Button(canvas, env, env));

        SceneChooseLevel.AddDebugButton(canvas);
        var controller = canvas.AddComponent<AppDevSetupSceneController>();
        // Set by name, like the buttons, rather than by plain assignment.
        EngineHost.SetField(controller, "uiSelectAppEnv", select);
        // Both prefabs come from factory delegates through BuildPrefab: the mediator carries its
        // SRDebuggerCheatMediator component, and the cheat script is an empty GameObject.
        controller.cheatMediatorPrefab = EngineHost.BuildPrefab(() => new GameObject("SRDebuggerCheatMediator", typeof(Fentaza.Dreamscapes.SRDebuggerCheatMediator)));
        controller.cheatScriptPrefab = EngineHost.BuildPrefab(() => new GameObject("CheatScript"));
    }

    // "Announcement Date Setter": the date announcements are picked for (day / month / year, or the server's), Submit -> 01-Disclaimer.
    static void BuildDateSetter()
    {
        new GameObject("SceneContext").AddComponent<SceneContext>();
        var canvas = Canvas();
        var setter = canvas.AddComponent<CanvasDateSetter>();
        setter.inputFieldDate = Field(canvas, "Date");
        setter.inputFieldMonth = Field(canvas, "Month");
        setter.inputFieldYear = Field(canvas, "Year");
        // One ToggleGroup on the canvas holds both Server and Custom, so choosing one turns the
        // other off; Custom starts on.
        var group = canvas.AddComponent<ToggleGroup>();
        setter.toggleServer = Toggle(canvas, "Server", group, false);
        setter.toggleCustom = Toggle(canvas, "Custom", group, true);
        setter.buttonSubmit = Compose.Button(canvas, "Submit", "Submit");
        setter.textErrorMessage = Compose.Label(canvas, "ErrorMessage", "");
    }

    /// <summary>
    /// The other scene builders share this helper. Each call also creates its own EventSystem, and
    /// the GraphicRaycaster lets pointer events reach the overlay canvas's controls.
    /// </summary>
    internal static GameObject Canvas()
    {
        new GameObject("EventSystem").AddComponent<EventSystem>();
        var canvas = new GameObject("Canvas", typeof(RectTransform));
        canvas.AddComponent<Canvas>().renderMode = RenderMode.ScreenSpaceOverlay;
        canvas.AddComponent<GraphicRaycaster>();
        return canvas;
    }

    /// <summary>
    /// The InputField's text component and its validation are private serialized fields, so they
    /// are set by name. Integer validation lets only digits, with an optional leading minus, be
    /// typed.
    /// </summary>
    static InputField Field(GameObject parent, string name)
    {
        var go = Compose.Child(parent, name, typeof(RectTransform));
        go.AddComponent<Image>();
        var field = go.AddComponent<InputField>();
        EngineHost.SetField(field, "m_TextComponent", Compose.Label(go, "Text", ""));
        EngineHost.SetField(field, "m_CharacterValidation", InputField.CharacterValidation.Integer);
        return field;
    }

    static Toggle Toggle(GameObject parent, string name, ToggleGroup group, bool on)
    {
        var toggle = Compose.Child(parent, name, typeof(RectTransform)).AddComponent<Toggle>();
        Compose.Label(toggle.gameObject, "Label", name);
        // isOn is set before the toggle joins the group, so with Server false and Custom true the
        // group starts with exactly one toggle on.
        toggle.isOn = on;
        toggle.group = group;
        return toggle;
    }
}
