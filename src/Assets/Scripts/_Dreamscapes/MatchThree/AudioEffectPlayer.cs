// Plays one sound effect (e.g. the lose jingle) through the game's SFX manager.
using Fentaza.Dreamscapes.Audio;
using UnityEngine;

public class AudioEffectPlayer : MonoBehaviour
{
    public AudioClip audioClip;
    public bool loop = false;
    public bool onlyPlayOne = true;

    public void PlayAudio()
    {
        if (audioClip != null && AudioControlManager.Instance != null && AudioControlManager.Instance.sfxManager != null)
        {
            AudioControlManager.Instance.sfxManager.PlayVOEffect(audioClip, onlyPlayOne, loop);
        }
    }
}
