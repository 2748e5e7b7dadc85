/*
 * Holds a footstep sound name, tagged with the AudioCategoryItemList attribute for the Environment
 * Footstep category.
 */
using UnityEngine;
using Fentaza.Dreamscapes.Audio;

public class GroundStepAudioPlayer : MonoBehaviour
{
    [AudioCategoryItemList("Environment Footstep")]
    public string groundStepSound;
}
