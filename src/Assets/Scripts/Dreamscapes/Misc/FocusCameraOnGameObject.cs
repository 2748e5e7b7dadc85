/*
 * Asks the injected cinematics controller to move the camera to this object's position plus offset
 * over duration seconds. This can run automatically on start or be called directly, and an event
 * is raised when the camera arrives.
 */
using Fentaza.Dreamscapes.Environment;
using UnityEngine;
using UnityEngine.Events;
using Zenject;

public class FocusCameraOnGameObject : MonoBehaviour
{
    [Inject]
    private NewCinematicsController newCinematicsController;
    
    public bool triggerOnStart;
    public Vector3 offset;
    public bool isUISpace;
    public UnityEvent eventOnCameraArrive;
    public float duration = 1f;
    
    private void Start()
    {
        if (triggerOnStart)
        {
            FocusCameraOnTarget();
        }
    }

    public void FocusCameraOnTarget ()
    {
        var targetPosition = transform.position;
        if (isUISpace)
            targetPosition = Camera.main.ScreenToWorldPoint(targetPosition);

        targetPosition += offset;
        
        newCinematicsController.MoveCameraTo (targetPosition, duration, OnCameraArrive);
    }

    void OnCameraArrive ()
    {
        if(eventOnCameraArrive != null)
            eventOnCameraArrive.Invoke();
    }
}
