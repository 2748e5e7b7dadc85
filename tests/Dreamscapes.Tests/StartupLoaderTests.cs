/*
 * Checks that a StartupLoader, placed in a registered boot scene with a SceneToLoad name, moves
 * the game to that scene within five frames: the target's Marker object is found and the Loader
 * object is gone.
 */
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StartupLoaderTests
{
    [Fact]
    public void LoadsTheSceneItNamesWhenFramesRun()
    {
        EngineHost.RegisterScene("Test-Boot", () => new GameObject("Loader").AddComponent<StartupLoader>().SceneToLoad = "Test-Target");
        EngineHost.RegisterScene("Test-Target", () => new GameObject("Marker"));
        GameProcess.Start(Path.Combine(Path.GetTempPath(), "dreamscapes-startup-test"));
        SceneManager.LoadScene("Test-Boot");
        EngineHost.Frames(5);

        Assert.Equal("Test-Target", SceneManager.GetActiveScene().name);
        Assert.NotNull(EngineHost.Find("Marker"));
        Assert.Null(EngineHost.Find("Loader"));
    }
}
