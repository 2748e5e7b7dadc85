// Plays a voice-over clip through the SFX manager, choosing among its clip variants by the variant that is set for all VO players (debug menu).
using Fentaza.Dreamscapes.Audio;
using UnityEngine;

public class VOAudioEffectPlayer : MonoBehaviour
{
    static int currentVariant;

    public AudioClip[] audioClipVariants;
    public bool loop = false;
    public bool onlyPlayOne = true;

    public static void ChangeVariant(int variant)
    {
        currentVariant = Mathf.Max(0, variant);
    }

    public void PlayAudio()
    {
        if (audioClipVariants == null || audioClipVariants.Length == 0)
            return;
        var clip = audioClipVariants[Mathf.Min(currentVariant, audioClipVariants.Length - 1)];
        if (clip != null && AudioControlManager.Instance != null && AudioControlManager.Instance.sfxManager != null)
        {
            AudioControlManager.Instance.sfxManager.PlayVOEffect(clip, onlyPlayOne, loop);
        }
    }
}
