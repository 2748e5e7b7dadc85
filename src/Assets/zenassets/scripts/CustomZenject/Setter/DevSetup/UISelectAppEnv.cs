/*
 * Wraps the environment buttons and the debugger toggle, turning each Unity UI callback into a C#
 * event for a controller to subscribe to. Events are raised through SafeInvokeCallback, so a click
 * with no subscriber does nothing. Listeners are attached in OnEnable and detached in OnDisable,
 * so a disabled component raises no events.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UISelectAppEnv : MonoBehaviour
{
	public event Action<bool> OnDebuggerToggled_Evt;
	public event Action OnDevelopmentSelected_Evt;
	public event Action OnSandboxSelected_Evt;
	public event Action OnStagingSelected_Evt;
	public event Action OnProductionSelected_Evt;

	[SerializeField]
	public Toggle toggleDebugger;
	[SerializeField]
	private Button buttonDevelopment;
	[SerializeField]
	private Button buttonSandbox;
	[SerializeField]
	private Button buttonStaging;
	[SerializeField]
	private Button buttonProduction;

	void OnEnable()
	{
		toggleDebugger.onValueChanged.AddListener (HandleDebuggerToggled);
		buttonDevelopment.onClick.AddListener (HandleDevelopmentClicked);
		buttonSandbox.onClick.AddListener (HandleSandboxClicked);
		buttonStaging.onClick.AddListener (HandleStagingClicked);
		buttonProduction.onClick.AddListener (HandleProductionClicked);
	}

	void OnDisable()
	{
		toggleDebugger.onValueChanged.RemoveListener (HandleDebuggerToggled);
		buttonDevelopment.onClick.RemoveListener (HandleDevelopmentClicked);
		buttonSandbox.onClick.RemoveListener (HandleSandboxClicked);
		buttonStaging.onClick.RemoveListener (HandleStagingClicked);
		buttonProduction.onClick.RemoveListener (HandleProductionClicked);
	}

	/// <summary>
	/// Because the handler is attached while enabled, a real change of isOn here also fires
	/// OnDebuggerToggled_Evt to subscribers.
	/// </summary>
	public void SetDebuggerValue(bool value)
	{
		toggleDebugger.isOn = value;
	}

	void HandleDebuggerToggled (bool value)
	{
		// Passes the toggle's new state straight through to subscribers.
		OnDebuggerToggled_Evt.SafeInvokeCallback (value);
	}

	void HandleDevelopmentClicked()
	{
		OnDevelopmentSelected_Evt.SafeInvokeCallback ();
	}

	void HandleSandboxClicked()
	{
		OnSandboxSelected_Evt.SafeInvokeCallback ();
	}

	void HandleStagingClicked()
	{
		OnStagingSelected_Evt.SafeInvokeCallback ();
	}

	void HandleProductionClicked()
	{
		OnProductionSelected_Evt.SafeInvokeCallback ();
	}
}
