// Stand-in for ClockStone Audio Toolkit: AudioController (static play/stop/music/category API over one component) keeping play state only, no sound.
using System;
using System.Collections.Generic;
using UnityEngine;

public class AudioController : MonoBehaviour
{
    static AudioController s_Instance;
    static readonly List<AudioObject> s_Playing = new List<AudioObject>();
    static AudioObject s_Music;

    public AudioCategory[] AudioCategories = new AudioCategory[0];
    public float musicCrossFadeTime = 0f;

    public static AudioController Instance
    {
        get
        {
            if (s_Instance == null) s_Instance = FindObjectOfType<AudioController>();
            return s_Instance;
        }
    }

    void Awake()
    {
        if (s_Instance == null) s_Instance = this;
    }

    void OnDestroy()
    {
        if (s_Instance != this) return;
        s_Instance = null;
        s_Playing.Clear();
        s_Music = null;
    }

    internal static float Now => Time.unscaledTime;

    // Drops the objects whose clip has run out or that were stopped.
    static void Prune() => s_Playing.RemoveAll(o => !o.IsPlaying());

    public static AudioCategory GetCategory(string name)
    {
        var ctl = Instance;
        if (ctl != null && ctl.AudioCategories != null)
            foreach (var c in ctl.AudioCategories)
                if (c != null && c.Name == name) return c;
        Debug.LogWarning("AudioController: no audio category '" + name + "'");
        return null;
    }

    public static AudioItem GetAudioItem(string audioID)
    {
        var ctl = Instance;
        if (ctl == null || ctl.AudioCategories == null || string.IsNullOrEmpty(audioID)) return null;
        foreach (var c in ctl.AudioCategories)
            if (c != null && c.AudioItems != null)
                foreach (var item in c.AudioItems)
                    if (item != null && item.Name == audioID) { item.category = c; return item; }
        return null;
    }

    public static AudioItem AddToCategory(AudioCategory category, AudioClip audioClip, string audioID)
    {
        if (category == null) { Debug.LogError("AudioController.AddToCategory: category is null"); return null; }
        var item = new AudioItem { Name = audioID, Clip = audioClip, category = category };
        var items = category.AudioItems ?? new AudioItem[0];
        Array.Resize(ref items, items.Length + 1);
        items[items.Length - 1] = item;
        category.AudioItems = items;
        return item;
    }

    public static AudioObject Play(string audioID, float volume = 1f) => PlayItem(audioID, volume, Vector3.zero, null);
    /// <summary>
    /// Only the parent's position at this call is stored and nothing follows the parent later,
    /// whereas the toolkit parents the playing audio object to parentObj so it moves with it.
    /// </summary>
    public static AudioObject Play(string audioID, Transform parentObj, float volume = 1f) => PlayItem(audioID, volume, parentObj != null ? parentObj.position : Vector3.zero, parentObj);
    public static AudioObject Play(string audioID, Vector3 worldPosition, Transform parentObj = null, float volume = 1f) => PlayItem(audioID, volume, worldPosition, parentObj);

    static AudioObject PlayItem(string audioID, float volume, Vector3 position, Transform parent)
    {
        var item = GetAudioItem(audioID);
        if (item == null) { Debug.LogWarning("AudioController: no audio item '" + audioID + "'"); return null; }
        float now = Now;
        if (item.lastPlayTime >= 0 && now - item.lastPlayTime < item.MinTimeBetweenPlayCalls) return null;
        Prune();
        if (item.MaxInstanceCount > 0)
        {
            int count = 0;
            foreach (var o in s_Playing) if (o.audioItem == item) count++;
            if (count >= item.MaxInstanceCount) return null;
        }
        item.lastPlayTime = now;
        var obj = new AudioObject(item, volume, position, parent, now);
        s_Playing.Add(obj);
        return obj;
    }

    public static AudioObject PlayMusic(string audioID, float volume = 1f)
    {
        var ctl = Instance;
        float fade = ctl != null ? ctl.musicCrossFadeTime : 0f;
        var obj = PlayItem(audioID, volume, Vector3.zero, null);
        if (obj == null) return null;
        if (s_Music != null && s_Music != obj) s_Music.Stop(fade);
        s_Music = obj;
        return obj;
    }

    public static bool IsPlaying(string audioID)
    {
        Prune();
        foreach (var o in s_Playing) if (o.audioID == audioID) return true;
        return false;
    }

    public static List<AudioObject> GetPlayingAudioObjects(string audioID = null)
    {
        Prune();
        return s_Playing.FindAll(o => audioID == null || o.audioID == audioID);
    }

    public static bool Stop(string audioID) => Stop(audioID, 0f);
    public static bool Stop(string audioID, float fadeOutLength)
    {
        bool any = false;
        foreach (var o in GetPlayingAudioObjects(audioID)) { o.Stop(fadeOutLength); any = true; }
        return any;
    }

    // What the player's dump shows: the audio items playing now.
    public override string DescribeForDump()
    {
        var playing = GetPlayingAudioObjects();
        return playing.Count == 0 ? null : "Audio playing: " + string.Join(", ", playing.ConvertAll(o => o.audioID));
    }

    public static void FadeOutCategory(string categoryName, float fadeOutLength) => GetCategory(categoryName)?.FadeTo(0f, fadeOutLength);
    public static void FadeInCategory(string categoryName, float fadeInTime) => GetCategory(categoryName)?.FadeTo(1f, fadeInTime);
}
