/*
 * Every frame, even in the editor, moves this object to the world point at the centre of the
 * assigned camera's view.
 */
using UnityEngine;

[ExecuteInEditMode]
public class AdjustPositionToCenterCamera : MonoBehaviour
{
    private Vector3 centerViewportPosition;
    public Camera camera;
    
    void Awake ()
    {
        centerViewportPosition = Vector3.one * 0.5f;
    }

    void Update()
    {
        UpdatePosition();
    }

    private void UpdatePosition()
    {
        if(camera != null)
            transform.position = camera.ViewportToWorldPoint(centerViewportPosition);
    }
}
