// Plays (optionally looping) a match-three decoration sound, e.g. the Hoppler's flying loop.
using Fentaza.Dreamscapes.Audio;
using UnityEngine;

public class TileDecorationAudioEffectPlayer : MonoBehaviour
{
    public AudioClip audioClip;
    public bool loop = false;
    public bool onlyPlayOne = true;

    /// <summary>
    /// Does nothing when no clip is set or when the audio manager or its sfx manager is absent.
    /// Tiles without a sound setup can therefore call it. The loop and onlyPlayOne flags go to the
    /// sfx manager unchanged.
    /// </summary>
    public void PlayAudio()
    {
        if (audioClip != null && AudioControlManager.Instance != null && AudioControlManager.Instance.sfxManager != null)
        {
            AudioControlManager.Instance.sfxManager.PlayTileDecorationEffect(audioClip, onlyPlayOne, loop);
        }
    }

    /// <summary>
    /// Stops by clip, so it ends whatever the sfx manager is playing for that same clip.
    /// </summary>
    public void StopAudio()
    {
        if (audioClip != null && AudioControlManager.Instance != null && AudioControlManager.Instance.sfxManager != null)
        {
            AudioControlManager.Instance.sfxManager.StopAudioClip(audioClip);
        }
    }
}
