/*
 * Keeps a label in step with the Toggle on the same object, writing textOn or textOff as its value
 * changes. OnEnable syncs the label to the current value each time the object is enabled, and the
 * listener added in Start handles later changes.
 */
using UnityEngine;
using UnityEngine.UI;
using Zenject;

[RequireComponent(typeof(Toggle))]
public class ChangeTextOnToggle : MonoBehaviour
{
    private Toggle _toggle;

    public Text toggleText;

    public string textOn = "ON";
    public string textOff = "OFF";

    private void Awake()
    {
        _toggle = GetComponent<Toggle>();
    }

    private void OnEnable()
    {
        OnToggle(_toggle.isOn);
    }

    private void Start()
    {
        _toggle.onValueChanged.AddListener(OnToggle);
    }

    private void Update()
    {
    }

    public void OnToggle(bool isOn)
    {
        // With no label assigned, the call does nothing.
        if (toggleText != null)
        {
            if (isOn)
            {
                toggleText.text = textOn;
            }
            else
            {
                toggleText.text = textOff;
            }
        }
    }
}
