// The settings window of 04-Environment (state Settings, laid out by UISettings): music and sound toggles (the game's
// BGM/SFX control managers), user id and version, language, credits, rate us, help & support, Facebook; the header's
// settings button that opens it; and the windows it leads to (ChangeLanguage, MainMenu_Credits, MainMenu_RateUs).
using Fentaza.Dreamscapes.Audio;
using Fentaza.Dreamscapes.UI;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;
using static Compose;

/// <summary>
/// Registers five prefab builders under their resource paths, each building a whole window or
/// element hierarchy when that path is requested. The two button helpers attach state transitions
/// through UIButtonBehaviour.
/// </summary>
public static class Settings
{
    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
    static void Register()
    {
        // The LanguageElement path registered here is the one BuildChangeLanguage passes to
        // Resources.Load, so the two strings must stay equal.
        EngineHost.RegisterPrefab("UI/Environment/Settings", BuildSettings);
        EngineHost.RegisterPrefab("UI/Environment/ChangeLanguage", BuildChangeLanguage);
        EngineHost.RegisterPrefab("UI/Environment/LanguageElement", BuildLanguageElement);
        EngineHost.RegisterPrefab("UI/Environment/Credits", BuildCredits);
        EngineHost.RegisterPrefab("UI/Environment/RateUs", BuildRateUs);
    }

    // The header's gear button: goes to the settings window.
    public static void HeaderButton(GameObject header)
    {
        var button = Button(header, "Settings", "Settings");
        // UIButtonBehaviour drives the change: GoToState, with the target state Settings.
        var behaviour = button.gameObject.AddComponent<UIButtonBehaviour>();
        behaviour.button = button;
        behaviour.stateTransitionBehavior = EnumButtonBehavior.GoToState;
        behaviour.targetState = EnumState.Settings;
    }

    static GameObject BuildSettings()
    {
        // The root carries the window name, and all the visible content goes under its "Window"
        // child.
        var root = Window("Settings", EnumWindowName.Settings);
        var window = Child(root, "Window");
        Localized(window, "Title", "Settings/Title");
        // The music flag picks which audio manager the toggle reads and writes: true for music,
        // false for sound.
        AudioToggle(window, "Music", "Settings/Music", music: true);
        AudioToggle(window, "Sound", "Settings/Sound", music: false);
        // The controller sits on the root, while every widget it points to is a child of "Window".
        var view = root.AddComponent<SettingsViewController>();
        view.textUserId = Label(window, "UserId", "");
        view.textVersion = Label(window, "Version", "");
        view.copyUserIDButton = Button(window, "CopyId", "Copy");
        view.changeLanguageButton = LocalizedButton(window, "Language", "Settings/Language");
        view.creditsButton = LocalizedButton(window, "Credits", "Settings/Credits");
        view.rateUsButton = LocalizedButton(window, "RateUs", "Settings/RateUs");
        view.helpSupportButton = LocalizedButton(window, "Contact", "Settings/Contact");
        view.facebookButton = Button(window, "Facebook", "Facebook");
        // Two images under the Facebook button: one for the connected state and one for the
        // disconnected state.
        view.facebookPanelConnected = Child(view.facebookButton.gameObject, "Connected").AddComponent<Image>();
        view.facebookPanelDisconnected = Child(view.facebookButton.gameObject, "Disconnected").AddComponent<Image>();
        // Social.GpgsButton builds the Google Play button into this same window.
        Social.GpgsButton(window);
        CloseButton(window);
        return root;
    }

    /// <summary>
    /// The "On" child's Image becomes the toggle's graphic, which is shown only while the toggle is
    /// on.
    /// </summary>
    static void AudioToggle(GameObject parent, string name, string term, bool music)
    {
        var toggle = Child(parent, name).AddComponent<Toggle>();
        Localized(toggle.gameObject, "Text", term);
        toggle.graphic = Child(toggle.gameObject, "On").AddComponent<Image>();
        toggle.gameObject.AddComponent<SettingsAudioToggle>().music = music;
    }

    static GameObject BuildChangeLanguage()
    {
        var root = Window("ChangeLanguage", EnumWindowName.ChangeLanguage);
        var view = root.AddComponent<ChangeLanguageView>();
        // The group sits on the root and is handed to the view. Language elements come from the
        // LanguageElement prefab and go under the Languages container.
        view.toggleLanguageGroup = root.AddComponent<ToggleGroup>();
        var window = Child(root, "Window");
        Localized(window, "Title", "Settings/Language");
        view.layoutElementContainer = Child(window, "Languages").transform;
        view.changeLanguageLayoutElementPrefab = Resources.Load<GameObject>("UI/Environment/LanguageElement");
        view.buttonOK = LocalizedButton(window, "OK", "Common/OK");
        view.buttonClose = LocalizedButton(window, "Close", "Common/Close");
        root.AddComponent<ChangeLanguageViewController>();
        return root;
    }

    // One language: its toggle, flag and name.
    static GameObject BuildLanguageElement()
    {
        var go = new GameObject("Language");
        var view = go.AddComponent<ChangeLanguageLayoutElementView>();
        view.toggleLanguage = go.AddComponent<Toggle>();
        view.imageLanguageIcon = Child(go, "Icon").AddComponent<Image>();
        view.textLanguageName = Label(go, "Name", "");
        view.activePanel = Child(go, "Selected");
        view.inactivePanel = Child(go, "NotSelected");
        // The Selected child's image doubles as the toggle's graphic, so it shows while this
        // language's toggle is on.
        view.toggleLanguage.graphic = view.activePanel.AddComponent<Image>();
        go.AddComponent<ChangeLanguageLayoutElementViewController>();
        return go;
    }

    static GameObject BuildCredits()
    {
        var root = Window("Credits", EnumWindowName.MainMenu_Credits);
        var view = root.AddComponent<CreditWindowView>();
        var window = Child(root, "Window");
        Localized(window, "Title", "Settings/Credits");
        view.creditLayoutElementContainer = Child(window, "Names").transform;
        // The credits container gets a single fixed studio label here.
        Label(view.creditLayoutElementContainer.gameObject, "Studio", "Fentaza");
        view.buttonCloseTopRight = Button(window, "X", "X");
        view.buttonClose = LocalizedButton(window, "Close", "Common/Close");
        root.AddComponent<CreditWindowViewController>();
        return root;
    }

    static GameObject BuildRateUs()
    {
        var root = Window("RateUs", EnumWindowName.MainMenu_RateUs);
        var view = root.AddComponent<RateUsView>();
        var window = Child(root, "Window");
        Localized(window, "Title", "Settings/RateUs");
        view.buttonRateUs = LocalizedButton(window, "Rate", "Settings/RateUs");
        view.buttonLater = Button(window, "Later", "Later");
        view.buttonClose = Button(window, "Close", "X");
        root.AddComponent<RateUsViewController>();
        return root;
    }

    static void CloseButton(GameObject window)
    {
        // Closes with PopState, and the target state is left at None.
        var button = Button(window, "Close", "X");
        var behaviour = button.gameObject.AddComponent<UIButtonBehaviour>();
        behaviour.button = button;
        behaviour.stateTransitionBehavior = EnumButtonBehavior.PopState;
        behaviour.targetState = EnumState.None;
    }
}

// A settings toggle for music or sound: shows the saved setting and turns it through the game's audio managers (mixer and
// saved setting).
public class SettingsAudioToggle : MonoBehaviour
{
    public bool music;
    Toggle toggle;

    /// <summary>
    /// Runs on every enable. It reads the saved setting and shows it without notifying, so Set is
    /// not called and the same value is not written back, then it listens for changes.
    /// </summary>
    void OnEnable()
    {
        var audio = AudioControlManager.Instance;
        toggle = GetComponent<Toggle>();
        toggle.SetIsOnWithoutNotify(music ? audio.bgmManager.IsMusicOn : audio.sfxManager.IsSFXOn);
        // The listener is added on each enable and removed on each disable, so exactly one is
        // attached while the component is enabled.
        toggle.onValueChanged.AddListener(Set);
    }

    /// <summary>
    /// Depends on toggle having been cached by OnEnable.
    /// </summary>
    void OnDisable() => toggle.onValueChanged.RemoveListener(Set);

    /// <summary>
    /// true turns music or sound on through the matching manager, and false turns it off.
    /// </summary>
    void Set(bool isOn)
    {
        if (music) AudioControlManager.Instance.bgmManager.SetMusic(isOn);
        else AudioControlManager.Instance.sfxManager.SetSFX(isOn);
    }
}
