// Stand-in for ClockStone Audio Toolkit: AudioCategory (named group of audio items with a volume, mute and a fade in/out).
using System;
using UnityEngine;

[Serializable]
public class AudioCategory
{
    public string Name;
    public AudioItem[] AudioItems = new AudioItem[0];

    [NonSerialized] float m_FadeFrom = 1f, m_FadeTo = 1f, m_FadeStart, m_FadeLength;

    // The category's fade factor now (0..1), moving linearly from the last FadeTo's start value to its target.
    public float FadeFactor
    {
        get
        {
            if (m_FadeLength <= 0f) return m_FadeTo;
            float t = Mathf.Clamp01((AudioController.Now - m_FadeStart) / m_FadeLength);
            return Mathf.Lerp(m_FadeFrom, m_FadeTo, t);
        }
    }

    internal void FadeTo(float target, float length)
    {
        m_FadeFrom = FadeFactor;
        m_FadeTo = target;
        m_FadeStart = AudioController.Now;
        m_FadeLength = Mathf.Max(0f, length);
    }
}
