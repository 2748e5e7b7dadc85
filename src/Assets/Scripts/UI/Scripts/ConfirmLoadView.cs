/*
 * Wraps the confirm-load dialog's close, OK and cancel buttons and its text field, and re-raises
 * each button click as a plain C# event for a controller on the same object to handle. Listeners
 * are added in OnEnable and removed in OnDisable, so clicks raise events only while the component
 * is enabled.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ConfirmLoadView : PrefabBasedMono
{
    public event Action OnButtonCloseClicked;
    public event Action OnButtonOkClicked;
    public event Action OnButtonCancelClicked;

    public Button buttonClose;
    public InputField inputField;
    public Button buttonOK;
    public Button buttonCancel;

    public override void Reset()
    {
    }

    private void OnEnable()
    {
        inputField.onValueChanged.AddListener(HandleInputFieldValueChanged);
        buttonClose.onClick.AddListener(HandleButtonCloseClicked);
        buttonOK.onClick.AddListener(HandleButtonOKClicked);
        buttonCancel.onClick.AddListener(HandleButtonCancelClicked);
    }

    private void OnDisable()
    {
        inputField.onValueChanged.RemoveListener(HandleInputFieldValueChanged);
        buttonClose.onClick.RemoveListener(HandleButtonCloseClicked);
        buttonOK.onClick.RemoveListener(HandleButtonOKClicked);
        buttonCancel.onClick.RemoveListener(HandleButtonCancelClicked);
    }

    private void HandleButtonCloseClicked()
    {
        if (OnButtonCloseClicked != null)
        {
            OnButtonCloseClicked();
        }
    }

    private void HandleButtonOKClicked()
    {
        if (OnButtonOkClicked != null)
        {
            OnButtonOkClicked();
        }
    }

    private void HandleButtonCancelClicked()
    {
        if (OnButtonCancelClicked != null)
        {
            OnButtonCancelClicked();
        }
    }

    /// <summary>
    /// Upper-cases whatever is in the field, so a controller comparing against an upper-case word
    /// accepts input typed in any case. For example, typing "abc" leaves "ABC" in the field.
    /// </summary>
    private void HandleInputFieldValueChanged(string text)
    {
        inputField.text = inputField.text.ToUpper();
    }
}
