/*
 * Runs game startup. It initializes ES2 and then the audio, injects the container into the
 * singleton's music and sound effect managers before AudioControlManager.Init, and then starts the
 * player data listener. Dispose shuts that listener down.
 */
using System;

using UnityEngine;

using Zenject;

public class GameIniator : IInitializable, IDisposable
{
    [Inject]
    private DiContainer Container;

    [Inject]
    private Fentaza.Dreamscapes.PlayerDataEventListener playerDataEventListener;

    public void Initialize()
    {
        ES2.Init();

        InitAudio();

        playerDataEventListener.Initialize();
    }

    public void Dispose()
    {
        playerDataEventListener.Dispose();
    }

    private void InitAudio()
    {
        var bgmManager = Fentaza.Dreamscapes.Audio.AudioControlManager.Instance.bgmManager;
        // Container.Inject fills the injected members of an object the container did not create,
        // so both managers are ready before Init runs.
        Container.Inject(bgmManager);
        var sfxManager = Fentaza.Dreamscapes.Audio.AudioControlManager.Instance.sfxManager;
        Container.Inject(sfxManager);

        Fentaza.Dreamscapes.Audio.AudioControlManager.Instance.Init();
    }
}
