/*
 * Turns a quick tap on the scene into a click event on the isometric object under the pointer. A
 * press opens a watch for the release, and a release within a quarter second is handled by
 * MoveHere. MoveHere drops taps over UI, during a cinematic, or on certain interactable objects.
 * Otherwise it raycasts into the isometric scene and raises OnIsoTransformClicked with the hit
 * object.
 */
using System;
using UniRx;
using Assets.UltimateIsometricToolkit.Scripts.Core;
using Assets.UltimateIsometricToolkit.Scripts.physics;
using Assets.UltimateIsometricToolkit.Scripts.Utils;
using UnityEngine;
using UnityEngine.EventSystems;
using Dreamscapes.UI;
using Vellaro.Extension;
using Fentaza.Dreamscapes.Environment;

public class TapPlayerController : MonoBehaviour
{

    [SerializeField] LayerMask layerMask;

    [Zenject.InjectAttribute] DialogueUIController dialogueController;
    [Zenject.InjectAttribute] CinematicsController cinematicsController;

    UnityEngine.SceneManagement.Scene currentScene;

    IDisposable onMouseUp;
    IDisposable onUp;

    public delegate void IsoTransformEvent(IsoTransform value);
    public event IsoTransformEvent OnIsoTransformClicked;

    private void OnEnable()
    {
        onUp = Observable.EveryUpdate()
        .Where(_ => Input.GetMouseButtonDown(0))
        .Select(_ => Input.mousePosition)
        .Subscribe(OnUp);

    }

    private void OnDisable()
    {
        if (onUp != null)
            onUp.Dispose();
    }

    void OnDestroy()
    {
        if (onMouseUp != null)
            onMouseUp.Dispose();
    }

    /// <summary>
    /// Each press disposes any earlier release watch, so only the latest press is tracked.
    /// </summary>
    private void OnUp(Vector3 mousePosition)
    {
        if (onMouseUp != null)
            onMouseUp.Dispose();

        onMouseUp = Observable.EveryUpdate()
        .Where(_ => Input.GetMouseButtonUp(0))
        .Select(_ => Input.mousePosition)
        .Timeout(TimeSpan.FromSeconds(.25))
        .Subscribe(x =>
        {
            MoveHere(x);
        });
    }

    void MoveHere(Vector3 mousePosition)
    {
        Vector3 getMousePosition = Input.mousePosition;

        // Proceeds only if the position passed in still equals the current pointer position.
        if (!mousePosition.Equals(getMousePosition) || IsUiHovered())
            return;

        if (cinematicsController.IsPlaying)
            return;

        // checks if theres an objects under the pointer
        Vector2 mousePosPoint = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        // A zero direction makes this a point test against colliders on the Interactable layer.
        RaycastHit2D hit2d = Physics2D.Raycast(mousePosPoint, Vector2.zero, Mathf.Infinity, 1 << LayerMask.NameToLayer("Interactable"));

        if (hit2d.collider != null)
        {

            // skips if a dialogue is open or the collider has an InteractablePicker
            if (dialogueController.IsDialogueOpen || hit2d.collider.gameObject.HasComponent<InteractablePicker>())
                return;
        }

        Ray ray = Isometric.MouseToIsoRay();

        // The isometric hit only counts on layers in layerMask.
        if (IsoPhysics.Raycast(ray, out IsoRaycastHit hit, Mathf.Infinity, layerMask))
        {
            IsoTransformClicked(hit.IsoTransform);
        }
    }

    private void IsoTransformClicked(IsoTransform isoTransform)
    {
        if (OnIsoTransformClicked != null)
            OnIsoTransformClicked(isoTransform);
    }

    private bool IsUiHovered()
    {
        if (EventSystem.current.IsPointerOverGameObject())
            return true;

        return false;
    }
}
