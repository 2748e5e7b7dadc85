/*
 * Plays the footstep sound of the ground the character is walking over. It uses a trigger collider
 * that is on only while the character walks: the walk component's begin and end events, subscribed
 * in OnEnable, switch the collider on and off. Entering a ground tile starts that tile's sound
 * unless it is already the current one. Leaving the tile, or stopping the walk, fades the sound
 * out. currentGroundStep holds the name of the sound now playing, and an empty string means none
 * is playing.
 */
using System;

using UnityEngine;
using UnityEngine.Events;

[RequireComponent(typeof(Collider2D))]
public class FootStepAudioTrigger : MonoBehaviour
{
    private ICharacterWalk characterWalk = null;
    private new Collider2D collider2D = null;
    private Camera mainCamera = null;

    private string currentGroundStep = string.Empty;


    float soundDistance = 10f;
    public float fadeOutLength = 0.1f;

    private void Awake()
    {
        collider2D = GetComponent<Collider2D>();
        // The walk component is looked up on this object first, then on its parents. OnEnable uses
        // it without a null check, so one of them must supply it.
        characterWalk = GetComponent<ICharacterWalk>();

        if (characterWalk == null)
        {
            characterWalk = GetComponentInParent<ICharacterWalk>();
        }
    }

    private void OnEnable()
    {
        characterWalk.OnWalkBegin.AddListener(BeginWalk);
        characterWalk.OnWalkEnd.AddListener(StopWalk);
    }

    private void Start()
    {
        // The collider starts disabled, so no trigger fires until OnWalkBegin enables it.
        collider2D.enabled = false;
        mainCamera = Camera.main;


    }

    private void OnDisable()
    {
        characterWalk.OnWalkBegin.RemoveListener(BeginWalk);
        characterWalk.OnWalkEnd.RemoveListener(StopWalk);
    }

    private void OnTriggerEnter2D(Collider2D col)
    {
        var groundTile = col.GetComponentInParent<GroundStepAudioPlayer>();
        if (groundTile != null)
        {
            if (!currentGroundStep.Equals(groundTile.groundStepSound))
            {
                StopCurrentAudio();

                currentGroundStep = groundTile.groundStepSound;
                var pos = transform.position;
                // The sound keeps the character's x and y but sits at a fixed depth past the
                // camera. For example, a camera z of -10 gives a sound z of 0.
                pos.z = mainCamera.transform.position.z + soundDistance;
                AudioController.Play(currentGroundStep, pos);
            }
        }
    }

    private void OnTriggerExit2D(Collider2D col)
    {
        var groundTile = col.GetComponent<GroundStepAudioPlayer>();
        
        if (groundTile != null)
        {
            if (currentGroundStep.Equals(groundTile.groundStepSound))
            {
                StopCurrentAudio();
                currentGroundStep = string.Empty;
            }
        }
    }

    public void BeginWalk()
    {
        collider2D.enabled = true;
    }

    public void StopWalk()
    {
        collider2D.enabled = false;
        StopCurrentAudio();
        currentGroundStep = string.Empty;
    }

    private void StopCurrentAudio()
    {
        // The stop is skipped when no sound is current, or when AudioController has no item with
        // that name.
        if (currentGroundStep != string.Empty && AudioController.GetAudioItem(currentGroundStep) != null)
        {
            AudioController.Stop(currentGroundStep, fadeOutLength);
        }
    }
}
