// Stand-in for ClockStone Audio Toolkit: AudioItem (one playable audio ID in a category, with its clip and play rules).
using System;
using UnityEngine;

[Serializable]
public class AudioItem
{
    public enum LoopMode { DoNotLoop = 0, LoopSubitem = 1, LoopSequence = 2 }

    public string Name;
    public AudioClip Clip;
    public LoopMode Loop = LoopMode.DoNotLoop;
    public float MinTimeBetweenPlayCalls = 0.1f;
    public int MaxInstanceCount;

    [NonSerialized] internal AudioCategory category;
    [NonSerialized] internal float lastPlayTime = -1f;
}
