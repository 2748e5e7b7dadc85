/*
 * Plays sound effects when the sibling GoalObjectPop raises its show and arrive events, routing
 * each clip through the shared sfx manager.
 */
using UnityEngine;
using Fentaza.Dreamscapes.Audio;

[RequireComponent(typeof(GoalObjectPop))]
public class GoalObjectAudio : MonoBehaviour
{
    private GoalObjectPop goalObjectPop;

    public AudioClip audioClipOnSpawn;
    public AudioClip audioClipOnArrive;

    private void Awake()
    {
        goalObjectPop = GetComponent<GoalObjectPop>();
    }

    private void OnEnable()
    {
        // Subscribing in OnEnable and unsubscribing in OnDisable keeps a disabled object silent
        // and stops handlers from stacking across repeated enables.
        goalObjectPop.eventOnShow += GoalObjectPop_eventOnShow;
        goalObjectPop.eventOnArrive += GoalObjectPop_eventOnArrive;
    }

    private void OnDisable()
    {
        goalObjectPop.eventOnShow -= GoalObjectPop_eventOnShow;
        goalObjectPop.eventOnArrive -= GoalObjectPop_eventOnArrive;
    }

    private void GoalObjectPop_eventOnShow()
    {
        // An unassigned clip makes that event silent.
        if (audioClipOnSpawn == null)
        {
            return;
        }

        AudioControlManager.Instance.sfxManager.PlayTileDecorationEffect(audioClipOnSpawn);
    }

    private void GoalObjectPop_eventOnArrive()
    {
        if (audioClipOnArrive == null)
        {
            return;
        }

        AudioControlManager.Instance.sfxManager.PlayTileDecorationEffect(audioClipOnArrive);
    }
}
