// Stand-in for ClockStone Audio Toolkit: AudioObject (one playing instance of an audio item; plays for its clip's length unless looping).
using UnityEngine;

public class AudioObject
{
    public readonly string audioID;
    public readonly AudioItem audioItem;
    public readonly AudioCategory category;
    public readonly Transform parent;
    public Vector3 position;
    public float volume;
    readonly float m_Start;
    float m_End = float.PositiveInfinity;
    bool m_Stopped;

    internal AudioObject(AudioItem item, float volume, Vector3 position, Transform parent, float now)
    {
        audioItem = item;
        audioID = item.Name;
        category = item.category;
        this.volume = volume;
        this.position = position;
        this.parent = parent;
        m_Start = now;
        if (item.Loop == AudioItem.LoopMode.DoNotLoop) m_End = now + (item.Clip != null ? item.Clip.length : 0f);
    }

    // Same frame counts as playing even for a zero-length clip.
    public bool IsPlaying()
    {
        if (m_Stopped) return false;
        float now = AudioController.Now;
        return now <= m_Start || now < m_End;
    }

    public void Stop(float fadeOutLength)
    {
        if (fadeOutLength <= 0f) { m_Stopped = true; return; }
        float end = AudioController.Now + fadeOutLength;
        if (end < m_End) m_End = end;
    }
}
