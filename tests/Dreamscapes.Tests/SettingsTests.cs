// Settings (language in settings): the header's settings button opens the window; music off stops the music
// (the mixer's music volume) and is saved for the next start; a language chosen there changes the texts.
using System.Collections.Generic;
using System.Reflection;
using Fentaza.Dreamscapes;
using Fentaza.Dreamscapes.Audio;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Zenject;
using static GameProcess;

/// <summary>
/// Drives the settings window from the home header: the music toggle and its effect on the mixer,
/// the language list, and the Credits, RateUs and Contact buttons.
/// </summary>
public class SettingsTests
{
    const string Home = "04-Environment:UI/UIFramework(Clone)/Environment/MainMenu-Window-Group/";
    /// <summary>
    /// Paths inside the open settings window; the language, credits and rate windows are siblings
    /// under Home, not under it.
    /// </summary>
    const string Window = Home + "Settings(Clone)/Window/";
    readonly List<string> logs = new List<string>();

    void OpenSettings()
    {
        ArriveHome(m => m.SetLevel(3), logs);
        OpenFromHeader();
    }

    /// <summary>
    /// Kept apart from OpenSettings so the restart in MusicOffMutesTheMusicAndIsSaved can reopen
    /// the window without ArriveHome.
    /// </summary>
    static void OpenFromHeader()
    {
        Assert.True(EngineHost.Click(Find(Home + "Header(Clone)/Settings")));
        EngineHost.Frames(15);
        Assert.True(Find(Home + "Settings(Clone)").GetComponent<Canvas>().enabled);
    }

    static float MusicVolume()
    {
        var mixer = AudioControlManager.Instance.bgmManager.gameAudioMixer;
        // AudioMixer keeps its parameters in the private field m_Params, read here by reflection;
        // if that field is missing GetField returns null and GetValue throws.
        var values = (Dictionary<string, float>)typeof(AudioMixer).GetField("m_Params", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(mixer);
        // Throws KeyNotFoundException when no parameter is named Music Volume.
        return values["Music Volume"];
    }

    [Fact]
    public void MusicOffMutesTheMusicAndIsSaved()
    {
        OpenSettings();
        // 0 with the music on; the same toggle off gives -80 below, the mixer's floor.
        Assert.Equal(0f, MusicVolume());
        Assert.True(Find(Window + "Music").GetComponent<Toggle>().isOn);

        Assert.True(EngineHost.Click(Find(Window + "Music")));
        EngineHost.Frames(15);
        Assert.False(Find(Window + "Music").GetComponent<Toggle>().isOn);
        Assert.Equal(-80f, MusicVolume());
        // The off state must reach PlayerAudioSettingData as well as the mixer.
        Assert.False((bool)ProjectContext.Instance.Container.Resolve<PlayerAudioSettingData>().isMusicOn.Value);
        Assert.DoesNotContain(logs, l => l.StartsWith("Error") || l.StartsWith("Exception"));

        // The next start on the same data: the music stays off and the toggle shows it.
        Start(Application.persistentDataPath);
        SceneManager.LoadScene("02-Splash");
        EngineHost.Frames(150);
        Assert.True(EngineHost.Click(Find(SplashMenu + "Play")));
        EngineHost.Frames(200);
        // Checked before the settings window opens: the muting comes from the start itself.
        Assert.Equal(-80f, MusicVolume());
        OpenFromHeader();
        Assert.False(Find(Window + "Music").GetComponent<Toggle>().isOn);
    }

    [Fact]
    public void ChangingTheLanguageChangesTheTexts()
    {
        OpenSettings();
        Assert.Equal("Music", TextOf(Window + "Music/Text"));
        Assert.True(EngineHost.Click(Find(Window + "Language")));
        EngineHost.Frames(15);
        var languages = Home + "ChangeLanguage(Clone)/Window/";
        Assert.True(Find(Home + "ChangeLanguage(Clone)").GetComponent<Canvas>().enabled);
        // Clicks whichever entry's Name reads Deutsch; if none does, nothing is clicked and the
        // German checks below fail.
        foreach (Transform element in Find(languages + "Languages").transform)
            if (element.Find("Name").GetComponent<Text>().text == "Deutsch")
                Assert.True(EngineHost.Click(element.gameObject));
        // OK applies the choice and closes the list; the settings window beneath is not reopened,
        // yet its texts change.
        Assert.True(EngineHost.Click(Find(languages + "OK")));
        EngineHost.Frames(15);
        Assert.False(Find(Home + "ChangeLanguage(Clone)").GetComponent<Canvas>().enabled);
        Assert.Equal("Musik", TextOf(Window + "Music/Text"));
        Assert.Equal("Einstellungen", TextOf(Window + "Title"));
        Assert.DoesNotContain(logs, l => l.StartsWith("Error") || l.StartsWith("Exception"));
    }

    [Fact]
    public void CreditsRateUsAndContact()
    {
        OpenSettings();
        Assert.True(EngineHost.Click(Find(Window + "Credits")));
        EngineHost.Frames(15);
        Assert.True(Find(Home + "Credits(Clone)").GetComponent<Canvas>().enabled);
        Assert.True(EngineHost.Click(Find(Home + "Credits(Clone)/Window/Close")));
        EngineHost.Frames(15);
        Assert.False(Find(Home + "Credits(Clone)").GetComponent<Canvas>().enabled);

        Assert.True(EngineHost.Click(Find(Window + "RateUs")));
        EngineHost.Frames(15);
        Assert.True(Find(Home + "RateUs(Clone)").GetComponent<Canvas>().enabled);
        Assert.True(EngineHost.Click(Find(Home + "RateUs(Clone)/Window/Rate")));
        Assert.Contains(logs, l => l.StartsWith("Log: [Application.OpenURL] market://details?id="));

        Assert.True(EngineHost.Click(Find(Home + "RateUs(Clone)/Window/Close")));
        EngineHost.Frames(15);
        Assert.True(EngineHost.Click(Find(Window + "Contact")));
        // Contact is checked the same way, by a mailto: link in the log.
        Assert.Contains(logs, l => l.StartsWith("Log: [Application.OpenURL] mailto:"));
        Assert.DoesNotContain(logs, l => l.StartsWith("Error") || l.StartsWith("Exception"));
    }
}
