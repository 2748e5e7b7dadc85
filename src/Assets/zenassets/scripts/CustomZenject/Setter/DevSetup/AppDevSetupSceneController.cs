/*
 * Runs the environment selection screen. It listens to UISelectAppEnv events and applies the
 * chosen environment on the injected AppEnvironmentManager. Then it sets up the debugger tools if
 * they are enabled and loads the announcement date scene. Every environment button follows the
 * same order: set environment, activate debugger, load scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Zenject;

public class AppDevSetupSceneController : MonoBehaviour
{
	[Inject] AppEnvironmentManager appEnvironmentManager;

	public GameObject cheatMediatorPrefab;
	public GameObject cheatScriptPrefab;
	public GameObject canvasSaveLoadIndicatorPrefab;

	[SerializeField]
	private UISelectAppEnv uiSelectAppEnv;

	/// <summary>
	/// Read only when an environment is chosen, so the toggle can change freely before any button
	/// press.
	/// </summary>
	bool IsDebuggerEnabled;

	void OnEnable()
	{
		uiSelectAppEnv.OnDebuggerToggled_Evt += UpdateDebuggerValue;
		uiSelectAppEnv.OnDevelopmentSelected_Evt += SetToDevelopmentMode;
		uiSelectAppEnv.OnSandboxSelected_Evt += SetToSandboxMode;
		uiSelectAppEnv.OnStagingSelected_Evt += SetToStagingMode;
		uiSelectAppEnv.OnProductionSelected_Evt += SetToProductionMode;
	}

	void OnDisable()
	{
		uiSelectAppEnv.OnDebuggerToggled_Evt -= UpdateDebuggerValue;
		uiSelectAppEnv.OnDevelopmentSelected_Evt -= SetToDevelopmentMode;
		uiSelectAppEnv.OnSandboxSelected_Evt -= SetToSandboxMode;
		uiSelectAppEnv.OnStagingSelected_Evt -= SetToStagingMode;
		uiSelectAppEnv.OnProductionSelected_Evt -= SetToProductionMode;
	}

	void Start()
	{
		IsDebuggerEnabled = true;
		// Setting isOn raises the toggle's onValueChanged when the value differs, and that comes
		// back through UpdateDebuggerValue with the same value.
		uiSelectAppEnv.SetDebuggerValue (IsDebuggerEnabled);
	}

	void UpdateDebuggerValue(bool value)
	{
		IsDebuggerEnabled = value;
	}

	void SetToDevelopmentMode()
	{
		appEnvironmentManager.SetToDevelopment ();
		GotoNextScene ();
	}

	void SetToSandboxMode()
	{
		appEnvironmentManager.SetToSandbox ();
		GotoNextScene ();
	}

	void SetToStagingMode()
	{
		appEnvironmentManager.SetToStaging ();
		GotoNextScene ();
	}

	void SetToProductionMode()
	{
		appEnvironmentManager.SetToProduction ();
		GotoNextScene ();
	}

	void GotoNextScene()
	{
		// This runs before LoadScene so the spawned objects are already marked DontDestroyOnLoad
		// when the scene switches.
		ActivateDebugger ();
		SceneManager.LoadScene ("Announcement Date Setter");
	}

	void ActivateDebugger()
	{
		if (!IsDebuggerEnabled) {
			return;
		}

		SRDebug.Init ();

		// Prefabs are created through the project-level container, so their injections resolve
		// against project bindings rather than this scene's.
		var context = ProjectContext.Instance;
		
		GameObject cheatMediatorGO = context.Container.InstantiatePrefab (cheatMediatorPrefab);
		DontDestroyOnLoad (cheatMediatorGO);

		GameObject cheatScriptGO = context.Container.InstantiatePrefab (cheatScriptPrefab);
		DontDestroyOnLoad (cheatScriptGO);

		// Only the indicator prefab is null-checked. The two cheat prefabs are instantiated
		// unconditionally.
		if (canvasSaveLoadIndicatorPrefab != null) 
		{
			GameObject saveIndicatorGO = context.Container.InstantiatePrefab (canvasSaveLoadIndicatorPrefab);
			DontDestroyOnLoad (saveIndicatorGO);
		}
	}
}
