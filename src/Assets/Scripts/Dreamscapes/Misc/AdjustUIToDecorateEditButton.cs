/*
 * Makes this UI element cover the Button of the decorate-edit entry whose questId matches, and
 * re-fits it every frame. On enable the element is parked off-screen while a coroutine polls the
 * scene once per frame for a match. Each fit borrows the target's rectangle by parenting under it
 * with stretch anchors, then returns to the original parent keeping its world position. The first
 * successful fit raises a one-time event.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Fentaza.Dreamscapes.Environment.UI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class AdjustUIToDecorateEditButton : MonoBehaviour
{
    protected RectTransform rectTransform;
    protected Transform originParent;
    protected bool objectFound;

    public string questId;
    public GameObject targetGameObject;

    public UnityEvent eventOnObjectFirstFound;

    public Vector3 overrideScale = Vector3.one;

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
        // Parks the element far off-screen so it is not seen at a stale spot before a target is
        // found.
        transform.position = new Vector3(10000, 10000, transform.position.z);

        yield return new WaitForEndOfFrame();

        while (targetGameObject == null)
        {
            List<DecorateEditButton> uiElements = FindObjectsOfType<DecorateEditButton>().ToList();

            if (uiElements == null || !uiElements.Exists(ui => ui.questId.Equals(questId)))
                yield return null;
            else
            {
                // Takes the first matching entry and uses its child Button's object as the target.
                targetGameObject = uiElements.Find(ui => ui.questId == questId).GetComponentInChildren<Button>().gameObject;
            }

            yield return null;
        }

        ReadjustPosition();
    }

    protected virtual void ReadjustPosition ()
    {
        if (targetGameObject != null)
        {
            // Stretch anchors with zero offset and zero size delta make the rect fill the target
            // exactly. Reparenting back with world position kept leaves it over the target.
            RectTransform.SetParent (targetGameObject.transform, false);
            RectTransform.anchorMin = Vector2.zero;
            RectTransform.anchorMax = Vector2.one;
            RectTransform.anchoredPosition = Vector2.zero;
            RectTransform.sizeDelta = Vector2.zero;
            RectTransform.SetParent (originParent, true);
            
            var position = transform.position;
            // Restores the original parent's depth, so only x and y follow the target.
            position.z = originParent.transform.position.z;
            transform.position = position;
            transform.localScale = overrideScale;

            // objectFound is never reset, so the event fires at most once per component, even
            // across re-enables.
            if (!objectFound)
            {
                objectFound = true;
                if(eventOnObjectFirstFound != null)
                    eventOnObjectFirstFound.Invoke();
            }
        }
    }
}
