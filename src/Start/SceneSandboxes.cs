// The makers' runtime sandbox scenes composed in code (start one with the player's --scene): "Config_Patching" (the
// SandboxConfigPatchingInstaller's patch system and the texts showing what it patched: app version out of date, the base
// coins per normal level, the config stream's progress) and "Cloud_Save_Test" (TestSavePlayerData: the player's progress,
// Save writes the player data to the sandbox's Resources folder under Application.dataPath, Load reads CloudSaveData/PD).
using System.IO;
using Sandbox.ConfigPatching;
using UnityEngine;
using Zenject;
using static Compose;

public static class SceneSandboxes
{
    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
    static void Register()
    {
        EngineHost.RegisterScene("Config_Patching", BuildConfigPatching);
        EngineHost.RegisterScene("Cloud_Save_Test", BuildCloudSaveTest);
    }

    static void BuildConfigPatching()
    {
        var context = new GameObject("SceneContext").AddComponent<SceneContext>();
        context.Installers = new MonoInstaller[] { context.gameObject.AddComponent<SandboxConfigPatchingInstaller>() };
        var canvas = SceneAppDevSetup.Canvas();
        Label(canvas, "AppVersion", "").gameObject.AddComponent<AppVersionPrinter>();
        Label(canvas, "BaseCoinPerNormalLevel", "").gameObject.AddComponent<PatchedBaseCoinPerNormalLevel>();
        Label(canvas, "Progress", "").gameObject.AddComponent<ProgressText>();
    }

    static void BuildCloudSaveTest()
    {
        new GameObject("SceneContext").AddComponent<SceneContext>();
        var canvas = SceneAppDevSetup.Canvas();
        var test = canvas.AddComponent<TestSavePlayerData>();
        test.textProgress = Label(canvas, "Progress", "");
        Button(canvas, "Save Minified", "Save Minified").onClick.AddListener(test.SavePlayerDataMinified);
        Button(canvas, "Save Indented", "Save Indented").onClick.AddListener(test.SavePlayerDataIndented);
        Button(canvas, "Load", "Load").onClick.AddListener(test.LoadPlayerDataFromJSON);
        Button(canvas, "Save To Cloud", "Save To Cloud").onClick.AddListener(test.SaveToCloud);
        Button(canvas, "Load From Cloud", "Load From Cloud").onClick.AddListener(test.LoadFromCloud);
        Button(canvas, "Resolve", "Resolve").onClick.AddListener(test.ResolvePlayerData);
        // The sandbox's Resources folder, as the project holds it, where Save writes.
        Directory.CreateDirectory(Path.Combine(Application.dataPath, "@@-SOLLERIO/02-Sandbox/Cloud Save Test/Resources/CloudSaveData"));
    }
}
