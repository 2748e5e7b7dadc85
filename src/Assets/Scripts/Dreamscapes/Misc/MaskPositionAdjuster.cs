/*
 * Keeps a UI rect over a world-space area, also in the editor. Every LateUpdate it places the
 * anchored position at the main camera's screen point for worldPos and sizes the rect from
 * worldScale. The setters store the new value and apply it immediately rather than waiting for the
 * next frame.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class MaskPositionAdjuster : MonoBehaviour
{
    Camera _camera;
    RectTransform _rectTransform;

    public Vector2 worldPos;
    public Vector2 worldScale;

    void Awake ()
    {
        _rectTransform = GetComponent<RectTransform> ();
    }

    protected virtual void Start ()
    {
        _camera = Camera.main;
        UpdatePosition ();
        UpdateScale ();
    }

    private void LateUpdate()
    {
        UpdatePosition();
        UpdateScale();
    }

    public void SetWorldPos(Vector2 worldPos) {
        this.worldPos = worldPos;
        UpdatePosition();
    }

    public void SetWorldPos(Vector2Int worldPos) {
        // Copies the integer grid coordinates into a float vector before storing them.
        var localWorldPos = Vector2.one;
        localWorldPos.x = worldPos.x;
        localWorldPos.y = worldPos.y;

        this.worldPos = localWorldPos;

        UpdatePosition();
    }

    private void UpdatePosition ()
    {
        // Camera.main is fetched lazily, since Start may not have run yet when a setter is called.
        if(_camera == null)
            _camera = Camera.main;

        Vector2 newPos = _camera.WorldToScreenPoint (worldPos);

        _rectTransform.anchoredPosition = newPos;
    }

    public void SetWorldScale (Vector2 worldScale)
    {
        this.worldScale = worldScale;
        UpdateScale ();
    }

    private void UpdateScale ()
    {
        Vector2 newSize = Vector2.one;

        // Pixels per world unit is screen height divided by the orthographic view height. With a
        // 1080 px screen, orthographicSize 5 and worldScale.x 2, width = 1080 * 2 / 10 = 216 px.
        newSize.x = Screen.height * worldScale.x / (Camera.main.orthographicSize * 2);
        newSize.y = Screen.height * worldScale.y / (Camera.main.orthographicSize * 2);

        _rectTransform.sizeDelta = newSize;
    }
}
