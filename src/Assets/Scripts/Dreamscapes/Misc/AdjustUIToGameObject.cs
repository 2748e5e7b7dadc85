/*
 * Makes this UI element cover a scene object and re-fits it every frame. The target is found by
 * GameObjectIdentifier Id or by name. On enable the element is parked off-screen while a coroutine
 * polls once per frame until the target exists. The fit parents the rect under the target with
 * stretch anchors, then returns it to its original parent keeping its world position, its parent's
 * depth, and unit scale.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using AdvancedInspector;
using Fentaza.Dreamscapes;
using UnityEngine;
using UnityEngine.SceneManagement;

public class AdjustUIToGameObject : MonoBehaviour
{
    protected RectTransform rectTransform;
    protected Transform originParent;

    public bool findById;
    public GameObject targetGameObject;
    [Inspect("isNotFindById")]
    public string gameObjectName;
    [Inspect("isFindById")]
    public string gameObjectId;


    protected RectTransform RectTransform
    {
        get
        {
            if (rectTransform == null)
            {
                rectTransform = GetComponent<RectTransform>();
            }

            return rectTransform;
        }
    }

    void Awake()
    {
        rectTransform = GetComponent<RectTransform>();
        originParent = transform.parent;
    }

    void OnEnable()
    {
        StartCoroutine(CorReadjustPosition());
    }

    void Update()
    {
        ReadjustPosition();
    }
    
    private IEnumerator CorReadjustPosition()
    {
        // Off-screen until a target is found, so the element never shows at a stale spot.
        transform.position = new Vector3(10000, 10000, transform.position.z);

        yield return new WaitForEndOfFrame();

        while (targetGameObject == null)
        {
            if (findById)
            {
                List<GameObjectIdentifier> uiElements = FindObjectsOfType<GameObjectIdentifier>().ToList();

                // No identifier with this Id yet; the loop waits a frame and looks again.
                if (!uiElements.Exists(ui => ui.Id == gameObjectId))
                    yield return null;
                else
                {
                    targetGameObject = uiElements.Find(ui => ui.Id == gameObjectId).gameObject;
                }
            }
            else
            {
                // GameObject.Find returns only active objects; a null result keeps the loop
                // polling.
                targetGameObject = GameObject.Find(gameObjectName);
            }

            yield return null;
        }

        ReadjustPosition();
    }

    protected virtual void ReadjustPosition ()
    {
        if (targetGameObject != null)
        {
            // Stretch anchors with zero offset and size delta make the rect fill the target before
            // it goes back to its original parent.
            RectTransform.SetParent (targetGameObject.transform, false);
            RectTransform.anchorMin = Vector2.zero;
            RectTransform.anchorMax = Vector2.one;
            RectTransform.anchoredPosition = Vector2.zero;
            RectTransform.sizeDelta = Vector2.zero;
            RectTransform.SetParent (originParent, true);

            var position = transform.position;
            position.z = originParent.transform.position.z;
            transform.position = position;
            transform.localScale = Vector3.one;
        }
    }

    /// <summary>
    /// Named by the Inspect attributes so the inspector shows only the field for the chosen lookup
    /// mode.
    /// </summary>
    private bool isFindById() {
        return findById;
    }

    private bool isNotFindById() {
        return !findById;
    }
}
