/*
 * Forwards clicks on its button to the decorate-edit entry whose questId matches, looked up at
 * click time. Depending on interactableType, it presses the entry's Button or switches on its
 * Toggle. The listener is added in Start and removed in OnDestroy.
 */
using System.Linq;
using AdvancedInspector;
using Fentaza.Dreamscapes;
using Fentaza.Dreamscapes.Environment.UI;
using UnityEngine;
using UnityEngine.UI;

public class PassClickEventOnClickDecorateButton : MonoBehaviour
{
    public Button buttonPasser;

    public InteractableType interactableType;

    public string questId;

    private void Start()
    {
        // Falls back to a Button on this object. If there is none, clicks are never forwarded.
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
        
        var uiElements = FindObjectsOfType<DecorateEditButton>().ToList();
        interactableObject = uiElements.Find(ui => ui.questId == questId).gameObject;
        
        if (interactableObject != null)
        {
            if (interactableType == InteractableType.BUTTON)
            {
                // GetComponentInChildren checks the entry object itself first, then its children,
                // and uses the first Button found.
                interactableObject.GetComponentInChildren<Button>().onClick.Invoke();
            }
            else if (interactableType == InteractableType.TOGGLE)
            {
                interactableObject.GetComponentInChildren<Toggle>().isOn = true;
            }
        }
    }
}
