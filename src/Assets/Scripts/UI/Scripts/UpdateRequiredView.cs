/*
 * Holds an OK button and an optional cancel button, re-raises their clicks as C# events, and shows
 * or hides itself by toggling its Canvas. Every use of buttonCancel is null-checked, so the prefab
 * may leave it unassigned.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UpdateRequiredView : PrefabBasedMono
{
    private Canvas _canvas;

    public event Action OnOkButtonClicked;
    public event Action OnCancelButtonClicked;

    public Button buttonOK;
    public Button buttonCancel;

	public override void Reset ()
	{

	}

	private void Awake()
    {
        _canvas = GetComponent<Canvas>();
    }

    private void OnEnable()
    {
        buttonOK.onClick.AddListener(HandleOnOkButtonClicked);

        if (buttonCancel != null)
        {
            buttonCancel.onClick.AddListener(HandleOnCancelButtonClicked);
        }
    }

    private void OnDisable()
    {
        buttonOK.onClick.RemoveListener(HandleOnOkButtonClicked);

        if (buttonCancel != null)
        {
            buttonCancel.onClick.RemoveListener(HandleOnCancelButtonClicked);
        }
    }

    private void HandleOnOkButtonClicked()
    {
        if (OnOkButtonClicked != null)
        {
            OnOkButtonClicked();
        }
    }

    private void HandleOnCancelButtonClicked()
    {
        if (OnCancelButtonClicked != null)
        {
            OnCancelButtonClicked();
        }
    }

    public void Show()
    {
        // Toggling the Canvas rather than the GameObject hides the view without disabling this
        // component. The button listeners added in OnEnable therefore stay registered.
        _canvas.enabled = true;
    }

    public void Hide()
    {
        _canvas.enabled = false;
    }

    /// <summary>
    /// Does nothing when no cancel button is assigned.
    /// </summary>
    public void SetCancelButton(bool enabled)
    {
        if (buttonCancel != null)
        {
            buttonCancel.gameObject.SetActive(enabled);
        }
    }
}
