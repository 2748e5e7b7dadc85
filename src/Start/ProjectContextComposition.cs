// The "ProjectContext" prefab composed in code: Zenject's ProjectContext with the app-wide installers and the audio holder.
using System.Collections.Generic;
using Fentaza.Dreamscapes.Audio;
using UnityEngine;
using UnityEngine.Audio;
using Zenject;

public static class ProjectContextComposition
{
    /// <summary>
    /// Unity runs this once before the first scene loads, so the "ProjectContext" builder is
    /// registered ahead of any scene's objects; nothing here caches what Build returns.
    /// </summary>
    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
    static void Register() => EngineHost.RegisterPrefab("ProjectContext", Build);

    static GameObject Build()
    {
        // Every installer below lives on this one object. The context, the installers, and the
        // audio, analytics and auth children are created together and returned as one root.
        var go = new GameObject("ProjectContext");
        var context = go.AddComponent<ProjectContext>();
        var ads = go.AddComponent<AdsInstaller>();
        // The IronSource settings are a fresh default instance. This same ads component is then
        // listed in the installer array, so its settings must be set before Zenject reads them and
        // not replaced afterwards.
        ads.ironSourceSettings = new AdsServiceSettings.IronSource();
        // The context gets its MonoInstallers from this array. A component added to the object but
        // left out of the array stays on the object and is not installed by the context.
        context.Installers = new MonoInstaller[]
        {
            go.AddComponent<GlobalInitInstaller>(),
            go.AddComponent<QuestDialogInstaller>(),
            ads,
            go.AddComponent<SegmentedOfferInstaller>(),
            go.AddComponent<LocalNotificationInstaller>(),
            go.AddComponent<IAPInstaller>(),
        };
        // GlobalDataInstaller is created empty with CreateInstance, while the other four come from
        // assets under Resources "Installers/". Resources.Load returns null for a missing asset,
        // which leaves a null slot in this array.
        context.ScriptableObjectInstallers = new ScriptableObjectInstaller[]
        {
            ScriptableObject.CreateInstance<GlobalDataInstaller>(),
            Resources.Load<DialogueSettingsInstaller>("Installers/DialogueSettingsInstaller"),
            Resources.Load<RewardInstaller>("Installers/RewardInstaller"),
            Resources.Load<AppBuildIdentifierInstaller>("Installers/AppBuildIdentifierInstaller"),
            Resources.Load<MatchThreeGlobalAssetInstaller>("Installers/MatchThreeGlobalAssetInstaller"),
        };
        // Audio is built after the installers are in place, as a child of the same root.
        BuildAudio(go);

        // The analytics hub (the game's IAnalyticsModule) with its back ends (AnalyticsBackends), each recording in the data folder.
        var analytics = Compose.Child(go, "Analytics");
        var hub = analytics.AddComponent<Fentaza.Analytics.TTAnalytics>();
        hub.analyticsPrefabs = AnalyticsBackends.Prefabs();
        // AllInterfaces makes the ZenjectBinding expose the hub under each interface it
        // implements, not under its concrete type.
        Compose.Bind(analytics, "", hub).BindType = ZenjectBinding.BindTypes.AllInterfaces;

        // The log-in front (TTAuth.Instance finds it) after its back ends: CotC/XtraLife (primary), PlayFab.
        var auth = Compose.Child(go, "Auth");
        auth.AddComponent<Fentaza.Auth.CotcAuth>();
        auth.AddComponent<Fentaza.Auth.PFAuth>();
        auth.AddComponent<Fentaza.Auth.TTAuth>();
        // The root is returned with its AudioControlManager, Analytics and Auth children already
        // attached.
        return go;
    }

    // The audio holder (AudioControlManager.Instance finds it): the audio toolkit's controller with the categories the game
    // plays, and the music, sound-effect and UI managers, all on one mixer.
    static void BuildAudio(GameObject parent)
    {
        var audio = Compose.Child(parent, "AudioControlManager");
        // One mixer instance is created here rather than loaded from an asset. The BGM and SFX
        // managers both get it; the UI manager is given none.
        var mixer = new AudioMixer { name = "GameAudioMixer" };
        var controller = audio.AddComponent<AudioController>();
        // Every item name handed to the BGM, SFX and UI managers below also appears in one of
        // these categories, so renaming an item here means renaming it there too. "BGM", "Match
        // Three Tile Decoration", "VO" and "Environment" are created with no items.
        controller.AudioCategories = new[]
        {
            Category("Music", "Music Splash", "Music Decoration", "Music Match Three", "Jingle Match Three",
                "Music Sugar Rush", "Jingle Sugar Rush", "Win Fanfare", "Lose Retry"),
            Category("BGM"),
            Category("Ambient", "Lose Continue", "Day Completed", "Area Restored", "New Day"),
            Category("UI", "Button Click", "Close Button", "Open Window", "Confirm Decoration", "Hammer Button", "Play On Effect"),
            Category("Match Three Tile", "Swap 1", "Swap 2", "Reshuffle", "Reshuffle Move", "Tile Selected", "Tile Flip"),
            Category("Match Three Tile Drop", "Tile Drop"),
            Category("Match Three Tile Match", "Tile Match", "Tile Match Combo 2", "Tile Match Combo 3", "Tile Match Combo 4"),
            Category("Match Three Explosion", "Make Explosive", "Match Bomb 1", "Match Bomb 2", "Arrow Arrive"),
            Category("Match Three Tile Decoration"),
            Category("VO"),
            Category("Environment"),
            Category("Environment Footstep", "Footstep"),
        };
        var manager = audio.AddComponent<AudioControlManager>();
        var bgm = audio.AddComponent<BGMControlManager>();
        bgm.gameAudioMixer = mixer;
        // The first-play, initial and splash slots all use the same item, "Music Splash".
        bgm.firstTimePlayAudioItemName = "Music Splash";
        bgm.initialAudioItemName = "Music Splash";
        bgm.splashAudioItemName = "Music Splash";
        bgm.decorationAudioItemName = "Music Decoration";
        bgm.matchThreeAudioItemName = "Music Match Three";
        bgm.jingleMatchThreeAudioItemName = "Jingle Match Three";
        bgm.sugarRushAudioItemName = "Music Sugar Rush";
        bgm.jingleSugarRushAudioItemName = "Jingle Sugar Rush";
        bgm.winFanfareAudioItemName = "Win Fanfare";
        bgm.loseContinueAudioItemName = "Lose Continue";
        bgm.loseRetryAudioItemName = "Lose Retry";
        bgm.dayCompletedAudioItemName = "Day Completed";
        bgm.areaRestoredAudioItemName = "Area Restored";
        bgm.newDayAudioItemName = "New Day";
        var sfx = audio.AddComponent<SFXControlManager>();
        sfx.gameAudioMixer = mixer;
        // SetField writes by field-name string, so if a field on SFXControlManager is renamed, the
        // compiler does not catch it here; the same holds for the UI manager's fields.
        EngineHost.SetField(sfx, "audioItemSwapSound1", "Swap 1");
        EngineHost.SetField(sfx, "audioItemSwapSound2", "Swap 2");
        EngineHost.SetField(sfx, "audioItemReshuffle", "Reshuffle");
        EngineHost.SetField(sfx, "audioItemReshuffleMove", "Reshuffle Move");
        EngineHost.SetField(sfx, "audioItemTileSelected", "Tile Selected");
        EngineHost.SetField(sfx, "audioItemTileDrop", "Tile Drop");
        var ui = audio.AddComponent<UIAudioControlManager>();
        EngineHost.SetField(ui, "audioItemPlayOnEffect", "Play On Effect");
        // Each listed button sound type is paired with one UI item. "Play On Effect" is set on its
        // own field above, and any ButtonSoundType value missing from this list gets no entry.
        EngineHost.SetField(ui, "uiAudioItemDataList", new List<UIAudioItemData>
        {
            new UIAudioItemData { buttonSoundType = ButtonSoundType.NORMAL_BUTTON, audioItemUIName = "Button Click" },
            new UIAudioItemData { buttonSoundType = ButtonSoundType.CLOSE_BUTTON, audioItemUIName = "Close Button" },
            new UIAudioItemData { buttonSoundType = ButtonSoundType.OPEN_WINDOW, audioItemUIName = "Open Window" },
            new UIAudioItemData { buttonSoundType = ButtonSoundType.CONFIRM_DECORATION_BUTTON, audioItemUIName = "Confirm Decoration" },
            new UIAudioItemData { buttonSoundType = ButtonSoundType.HAMMER_BUTTON, audioItemUIName = "Hammer Button" },
        });
        // The manager is wired to the controller and the three sub-managers only after each has
        // been filled in.
        manager.audioController = controller;
        manager.bgmManager = bgm;
        manager.sfxManager = sfx;
        manager.uiAudioManager = ui;
    }

    // A category of audio items, their clips from Resources; the music items ("Music ...") loop, jingles and effects play once.
    static AudioCategory Category(string name, params string[] items)
    {
        // The array is sized to the item count, so a call with no items, as for "BGM", yields an
        // empty, non-null array.
        var category = new AudioCategory { Name = name, AudioItems = new AudioItem[items.Length] };
        // Clips load from "Audio/" plus the item name, so "Swap 1" loads "Audio/Swap 1", and a
        // missing clip is left null. The loop test checks the "Music " prefix, space included:
        // "Music Sugar Rush" loops, while "Win Fanfare" and "Lose Retry" play once even though
        // they sit in the Music category.
        for (int i = 0; i < items.Length; i++)
            category.AudioItems[i] = new AudioItem
            {
                Name = items[i],
                Clip = Resources.Load<AudioClip>("Audio/" + items[i]),
                Loop = items[i].StartsWith("Music ") ? AudioItem.LoopMode.LoopSubitem : AudioItem.LoopMode.DoNotLoop,
            };
        return category;
    }
}
