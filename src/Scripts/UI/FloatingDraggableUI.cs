/*
 * Keeps a UI element floating on screen. Once the EventSystem reports a drag on it, the element
 * glides toward the first touch each frame. When that touch ends it heads for the nearer side
 * edge, is clamped to the top or bottom if it is close to them, and then stops. Update reads touch
 * phases and moves the transform. OnDrag(PointerEventData) is the only thing that turns movement
 * on, and it disables the Selectable. SnapToEdge picks the resting point and re-enables the
 * Selectable. targetPos and the isMoving and isSnapping flags are the state they share.
 */
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;

public class FloatingDraggableUI : MonoBehaviour, IDragHandler
{
    // Mobile only adjustments
    Selectable selectable;
    Camera mainCamera;
    RectTransform rectTransform;
    /// <summary>
    /// Screen-space point the element moves toward; both touch positions and the computed snap
    /// point are written here.
    /// </summary>
    Vector2 targetPos;
    bool isMoving = false;
    bool isSnapping = false;

    /// <summary>
    /// Maximum distance per second handed to MoveTowards, scaled by deltaTime; at 60 fps the
    /// default 100 allows about 1.67 units per frame.
    /// </summary>
    public float followSpeed = 1e2f;

    void Awake()
    {
        rectTransform = GetComponent<RectTransform>();
        selectable = GetComponent<Selectable>();
    }

    // Start is called before the first frame update
    void Start()
    {
        mainCamera = Camera.main;

        rectTransform.anchorMin = Vector2.zero;
        rectTransform.anchorMax = Vector2.zero;

        // Starting the target at the current position means nothing moves until a drag supplies a
        // new one.
        targetPos = transform.position;
    }

    // Update is called once per frame
    void Update()
    {
        // Only the first touch is followed and further fingers are ignored. Positions are read
        // every frame, but they change targetPos only while isMoving is set.
        if (Input.touchCount > 0)
        {
            Vector2 vTouchPos = Input.touches[0].position;
            switch (Input.touches[0].phase)
            {
                case TouchPhase.Began:
                    OnBeginDragged(vTouchPos);
                    break;

                case TouchPhase.Moved:
                // Stationary is treated like Moved so the target keeps being refreshed while the
                // finger rests.
                case TouchPhase.Stationary:
                    OnDrag(vTouchPos);
                    break;

                case TouchPhase.Ended:
                    OnEndDrag(vTouchPos);
                    break;

                default:
                    break;
            }
        }

        if (isMoving)
        {
            transform.position = Vector2.MoveTowards(transform.position, targetPos, followSpeed * Time.deltaTime);

            // Movement stops only after a snap; during a normal drag isMoving stays true and the
            // element keeps chasing the finger.
            if (isSnapping)
            {
                bool targetAcquired = Vector2.Distance(rectTransform.anchoredPosition, targetPos) < 1f;
                // Arrival is judged on transform.position against targetPos, within one unit.
                targetAcquired = Vector2.Distance(transform.position, targetPos) < 1f;

                if (targetAcquired)
                {
                    isMoving = false;
                    isSnapping = false;
                }
            }
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        isMoving = true;

        // Prevents subsequent button getting pressed while dragging, won't trigger any button pressed
        if (selectable != null)
        {
            selectable.interactable = false;
        }
    }

    public void OnBeginDragged(Vector2 cursorPos)
    {
        // A touch that begins before any drag has turned movement on leaves the target unchanged.
        if (isMoving)
        {
            targetPos = cursorPos;
        }
    }

    public void OnDrag(Vector2 cursorPos)
    {
        if (isMoving)
        {
            targetPos = cursorPos;
        }
    }

    public void OnEndDrag(Vector2 cursorPos)
    {
        SnapToEdge();
    }

    /// <summary>
    /// Converts the target to viewport coordinates and pushes x to the nearer side. It pushes y to
    /// the bottom or top only inside the outer 10 percent bands, then shifts back inward by half
    /// the element's size. Example: on a 1000-pixel-wide screen with a 100-wide element and target
    /// x 300, viewport x is 0.3, so x becomes 0 and the final x is 0 + 100/2 = 50. A viewport y of
    /// 0.5 stays unchanged with no offset.
    /// </summary>
    void SnapToEdge()
    {
        // Camera.main may have been null in Start, so it is looked up again here.
        if (mainCamera == null)
        {
            mainCamera = Camera.main;
        }

        Vector2 vViewportPos = mainCamera.ScreenToViewportPoint(targetPos);

        float offsetX = 0;
        float offsetY = 0;

        if (vViewportPos.x < .5f)
        {
            vViewportPos.x = 0;
            offsetX = rectTransform.rect.size.x;
        }
        else
        {
            vViewportPos.x = 1f;
            offsetX = -rectTransform.rect.size.x;
        }

        if (vViewportPos.y <= 0.1f)
        {
            vViewportPos.y = 0;
            offsetY = rectTransform.rect.size.y;
        }
        else if (vViewportPos.y >= 0.9f)
        {
            vViewportPos.y = 1f;
            offsetY = -rectTransform.rect.size.y;
        }

        Vector2 edgePos = mainCamera.ViewportToScreenPoint(vViewportPos);
        edgePos.x = edgePos.x + (offsetX / 2);
        edgePos.y = edgePos.y + (offsetY / 2);

        targetPos = edgePos;

        // From here Update keeps moving until it is within one unit of the snap point, then clears
        // both flags.
        isSnapping = true;

        // Restores the clicks that OnDrag disabled.
        if (selectable != null)
        {
            selectable.interactable = true;
        }
    }
}
