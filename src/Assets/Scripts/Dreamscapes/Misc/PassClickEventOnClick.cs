/*
 * When its button is clicked, forwards the click to another scene object found by
 * GameObjectIdentifier Id or by name. Depending on interactableType, it invokes that object's
 * Button onClick or switches its Toggle on. The listener is added in Start and removed in
 * OnDestroy.
 */
using System.Linq;
using AdvancedInspector;
using Fentaza.Dreamscapes;
using UnityEngine;
using UnityEngine.UI;

public class PassClickEventOnClick : MonoBehaviour
{
    public Button buttonPasser;

    public InteractableType interactableType;

    public bool findById;
    [Inspect("isNotFindById")]
    public string interactableName;
    [Inspect("isFindById")]
    public string interactableId;
    

    private void Start()
    {
        // Falls back to a Button on this object when none is assigned. If there is neither, no
        // listener is added.
        if (buttonPasser == null)
        {
            buttonPasser = GetComponent<Button>();
        }

        if (buttonPasser != null)
        {
            buttonPasser.onClick.AddListener(PassClickEvent);
        }
    }

    private void OnDestroy()
    {
        if (buttonPasser != null)
        {
            buttonPasser.onClick.RemoveListener(PassClickEvent);
        }
    }

    private void PassClickEvent()
    {
        GameObject interactableObject;
        if (findById)
        {
            // The lookup runs at click time, so the target may appear after this component starts.
            var uiElements = FindObjectsOfType<GameObjectIdentifier>().ToList();
            interactableObject = uiElements.Find(ui => ui.Id == interactableId).gameObject;
        }
        else
        {
            interactableObject = GameObject.Find(interactableName);
        }
        
        if (interactableObject != null)
        {
            // Any other interactableType leaves the found object untouched.
            if (interactableType == InteractableType.BUTTON)
            {
                interactableObject.GetComponent<Button>().onClick.Invoke();
            }
            else if (interactableType == InteractableType.TOGGLE)
            {
                interactableObject.GetComponent<Toggle>().isOn = true;
            }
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
