// The start of the game (01-Disclaimer on the ProjectContext): disclaimer and permission, language choice, local save, log-in.
using System;
using System.Globalization;
using System.IO;
using Fentaza.Dreamscapes;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Zenject;

/// <summary>
/// Every test but the language one starts on a new data folder; that one starts twice on the same
/// folder, so the second start finds the first one's saves.
/// </summary>
public class StartTests
{
    static string NewDataDir() => Path.Combine(Path.GetTempPath(), "dreamscapes-start-" + Guid.NewGuid().ToString("N"));

    static void StartAtDisclaimer(string dataDir, string systemLanguage)
    {
        // The culture is set before the process starts, as the system language the tests vary:
        // en-US opens the English disclaimer, ja-JP the language window.
        CultureInfo.CurrentUICulture = new CultureInfo(systemLanguage);
        GameProcess.Start(dataDir);
        SceneManager.LoadScene("01-Disclaimer");
        EngineHost.Frames(3);
    }

    static void Click(string path)
    {
        var go = EngineHost.Find(path);
        // Unlike the splash tests' Click, the object must be found and active first, so a hidden
        // button fails with its path rather than on a null.
        Assert.True(go != null && go.activeInHierarchy, path + " is not shown");
        Assert.True(EngineHost.Click(go), "nothing took the click on " + path);
        EngineHost.Frames(2);
    }

    static string TextOf(string path) => EngineHost.Find(path).GetComponent<Text>().text;

    static void ChooseLanguage(string name)
    {
        // Every row whose Name text matches is clicked, with a frame after each; OK is clicked
        // even if none matched.
        foreach (Transform element in EngineHost.Find("Canvas/ChangeLanguageWindow/Languages").transform)
            if (element.Find("Name").GetComponent<Text>().text == name) { EngineHost.Click(element.gameObject); EngineHost.Frame(); }
        Click("Canvas/ChangeLanguageWindow/OK");
    }

    [Fact]
    public void DisclaimerThenDeniedPermissionWarnsAndGoesOnToTheSplash()
    {
        StartAtDisclaimer(NewDataDir(), "en-US");
        Assert.Equal("Before you play", TextOf("Canvas/DisclaimerWindow/Title"));

        Click("Canvas/DisclaimerWindow/OK");
        // Denying storage still leads on to the splash, after the warning.
        Click("AndroidPermissionDialog/Deny");
        Assert.Equal("Storage not allowed", TextOf("Canvas/WarningWindow/Title"));

        Click("Canvas/WarningWindow/OK");
        EngineHost.Frames(10);
        Assert.Equal("02-Splash", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void UnsupportedSystemLanguageAsksForOneAndTheDisclaimerUsesIt()
    {
        StartAtDisclaimer(NewDataDir(), "ja-JP");
        Assert.True(EngineHost.Find("Canvas/ChangeLanguageWindow").activeInHierarchy);

        ChooseLanguage("Deutsch");

        Assert.False(EngineHost.Find("Canvas/ChangeLanguageWindow").activeInHierarchy);
        Assert.Equal("Bevor du spielst", TextOf("Canvas/DisclaimerWindow/Title"));
    }

    [Fact]
    public void TheChosenLanguageIsSavedAndComesBackOnTheNextStart()
    {
        var dataDir = NewDataDir();
        StartAtDisclaimer(dataDir, "ja-JP");
        ChooseLanguage("Français");
        Click("Canvas/DisclaimerWindow/OK");
        Click("AndroidPermissionDialog/Allow");
        EngineHost.Frames(10);
        Assert.Equal("02-Splash", SceneManager.GetActiveScene().name);

        // Same folder and the same ja-JP culture: the saved fr choice is used instead.
        StartAtDisclaimer(dataDir, "ja-JP");
        Assert.Equal("fr", ProjectContext.Instance.Container.Resolve<PlayerStateData>().currentLanguage.Value);
        Assert.Equal(2, (int)ProjectContext.Instance.Container.Resolve<PlayerAnalyticsData>().sessionCount.Value);   // one per start
        EngineHost.Frames(10);
        Assert.Equal("02-Splash", SceneManager.GetActiveScene().name);   // no language window, no disclaimer this time
    }

    [Fact]
    public void TheSplashLogsInAsACotcGamerAndTheNextStartResumesTheSameOne()
    {
        var dataDir = NewDataDir();
        Func<string> startSplash = () =>
        {
            GameProcess.Start(dataDir);
            SceneManager.LoadScene("02-Splash");
            EngineHost.Frames(150);
            // Runs the whole splash and returns the signed-in user id, so the test can start twice
            // and compare the two ids.
            return Fentaza.Auth.TTAuth.Instance.PrimaryUserId;
        };
        Func<Newtonsoft.Json.Linq.JObject> gamers = () =>
            Newtonsoft.Json.Linq.JObject.Parse(File.ReadAllText(Path.Combine(dataDir, "cotc", "gamers.json")));
        var gamer = startSplash();
        // A null id becomes an empty key, so the assertion fails with its message instead of
        // passing null to ContainsKey.
        Assert.True(gamers().ContainsKey(gamer ?? ""), "not a gamer of the local CotC server: " + gamer);
        Assert.Equal(gamer, startSplash());
        Assert.Single(gamers().Properties());   // resumed, no new gamer
    }
}
