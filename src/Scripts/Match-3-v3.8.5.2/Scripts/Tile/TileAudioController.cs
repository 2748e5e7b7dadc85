/*
 * Forwards a tile's sound requests to the audio control singleton's sound-effect manager, and does
 * nothing while that manager is absent.
 */
using Fentaza.Dreamscapes.Audio;
using UnityEngine;

/// <summary>Sound effects of a single tile: drop, select and flip.</summary>
public class TileAudioController : MonoBehaviour
{
    public string flipAudioItemId = "Tile Flip";

    /// <summary>
    /// Read again on every call, so a manager that exists only later is still picked up.
    /// </summary>
    private static SFXControlManager Sfx
    {
        get { return AudioControlManager.Instance != null ? AudioControlManager.Instance.sfxManager : null; }
    }

    public void PlayDropSound()
    {
        if (Sfx != null)
        {
            Sfx.PlayDropSound();
        }
    }

    public void PlaySelectAudio()
    {
        if (Sfx != null)
        {
            Sfx.PlayTileSelectedSound();
        }
    }

    public void PlayFlipSound()
    {
        if (Sfx != null && !string.IsNullOrEmpty(flipAudioItemId))
        {
            Sfx.PlaySFX(flipAudioItemId);
        }
    }
}
