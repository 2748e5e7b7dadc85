/*
 * Mirrors a toggle's state onto two objects, showing one when the toggle is on and the other when
 * it is off. If no toggle is assigned, it uses a Toggle on the same object, and it unsubscribes
 * when destroyed.
 */
using UnityEngine;
using UnityEngine.UI;

public class ActivateObjectOnToggle : MonoBehaviour
{
    public Toggle toggle;
    public GameObject activeGameObject, inActiveGameObject;

    void Start()
    {
        if (toggle == null)
        {
            toggle = GetComponent<Toggle>();
        }

        if (toggle != null)
        {
            toggle.onValueChanged.AddListener(OnToggleChanged);
        }
    }

    void OnDestroy()
    {
        if (toggle != null)
        {
            toggle.onValueChanged.RemoveListener(OnToggleChanged);
        }
    }

    private void OnToggleChanged(bool value)
    {
        SetToggle(value);
    }

    /// <summary>
    /// Can be called directly to set both objects without changing the toggle itself.
    /// </summary>
    public void SetToggle(bool value)
    {
        if (activeGameObject != null)
        {
            activeGameObject.SetActive(value);
        }

        if (inActiveGameObject != null)
        {
            inActiveGameObject.SetActive(!value);
        }
    }
}
