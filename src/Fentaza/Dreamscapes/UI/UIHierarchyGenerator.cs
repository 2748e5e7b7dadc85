/*
 * Builds the UI for whichever scene is active when Start runs. It binds the Environment camera
 * helper into the container, picks a parent transform by scene name, and instantiates the window
 * groups listed for that scene in uiSettings. Each window is created through the container, its
 * ZenjectBinding components are bound, its Canvas is configured and it is registered with uiModel.
 * An extra window group is then added, uiModel.Init runs and the static onUIHierarchyFinished
 * callback fires. The public AddUIWindow adds more windows later, under that extra group.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using Zenject;
using ModestTree;
using UnityEngine.SceneManagement;

using Fentaza.Dreamscapes.UI;
// using Fentaza.ExtensionMethod;

namespace Fentaza.Dreamscapes.UI
{
	[DefaultExecutionOrder(-100)]   // the project's script execution order: the UI hierarchy is up before the scene controllers start
	public class UIHierarchyGenerator : MonoBehaviour
	{
		/// <summary>
		/// Name given to the instantiated extra group, so it is easy to find in the hierarchy.
		/// </summary>
		private const string ADDITIONAL_WINDOW_GROUP_NAME = "Additional-Window-Group";

		//Additional Window Group Basic
		public Transform windowGroupParent_General;
		/// <summary>
		/// The scene parents are chosen by GetWindowGroupParent, and windowGroupParent_General is
		/// the fallback for any scene name not matched there.
		/// </summary>
		public Transform windowGroupParent_Splash;
		public Transform windowGroupParent_Environment;
		public Transform windowGroupParent_MatchThree;
		public Transform windowGroupParent_PeriodicChallenge;
		/// <summary>
		/// Holds per-scene lists of window groups; GenerateWindowGroup uses only the first entry
		/// whose sceneName equals the active scene name.
		/// </summary>
		public UISettings uiSettings;
		[Inject] DiContainer _container;
		[Inject] UIModel uiModel;
		/// <summary>
		/// Static, so a listener can subscribe without a reference to this component; it is invoked
		/// at the end of Start, after uiModel.Init.
		/// </summary>
		[HideInInspector] public static System.Action onUIHierarchyFinished;

		//Additional Window Group
		private Transform additionalWindowGroupParent;
		/// <summary>
		/// Used for "04-Environment", "06-Periodic-Challenge-Menu" and every unmatched scene.
		/// </summary>
		public GameObject additionalWindowGroupPrefab;
		/// <summary>
		/// Used only for "05-Match-Three" and "07-Match-Three-Event".
		/// </summary>
		public GameObject additionalWindowGroupMatchThreePrefab;

		/// <summary>
		/// Initialization
		/// must be  called when the game object is instantiated
		/// </summary>
		void Start()
		{
			//Create Identifier
			InitSpecialBindingForEnvironmentScene();


			//Generate UI Window Group
			GenerateHierarchy();

			//Initialize UI components under UI Hierarchy
			InitUIModel();

			// The camera helper binding was made before GenerateHierarchy, so windows instantiated
			// through _container can resolve it by id.
			onUIHierarchyFinished.SafeInvokeCallback();
		}

		private void InitSpecialBindingForEnvironmentScene()
		{
			CanvasCameraAssignHelper helper = windowGroupParent_Environment.GetComponent<CanvasCameraAssignHelper>();
			// The helper is read from the Environment parent whatever the active scene is.
			_container.Bind<CanvasCameraAssignHelper>().WithId("EnvironmentCameraHelper").FromInstance(helper).AsSingle();
		}

		/// <summary>
		/// Generate Window Group in active scene.
		/// </summary>
		private void GenerateHierarchy()
		{
			//Get Parent Gameobject
			Transform windowGroupParent = GetWindowGroupParent();

			//Generate Window Group
			GenerateWindowGroup(windowGroupParent);

			//Generate Additional Group
			GenerateAdditionalWindowGroup(windowGroupParent);
		}

		private GameObject GetAdditionalWindowGroupPrefab()
		{
			Scene scene = SceneManager.GetActiveScene();

			switch(scene.name)
			{
				case "04-Environment":
				case "06-Periodic-Challenge-Menu":
					return additionalWindowGroupPrefab;

				case "05-Match-Three":
				case "07-Match-Three-Event":
					return additionalWindowGroupMatchThreePrefab;
			}

			return additionalWindowGroupPrefab;
		}

		/// <summary>
		/// For example "07-Match-Three-Event" shares windowGroupParent_MatchThree with
		/// "05-Match-Three", and a name such as "03-Loading" falls through to
		/// windowGroupParent_General.
		/// </summary>
		private Transform GetWindowGroupParent()
		{
			Scene scene = SceneManager.GetActiveScene();

			switch(scene.name)
			{
				case "02-Splash":
					return windowGroupParent_Splash;

				case "04-Environment":
					return windowGroupParent_Environment;

				case "05-Match-Three":
				case "07-Match-Three-Event":
					return windowGroupParent_MatchThree;

				case "06-Periodic-Challenge-Menu":
					return windowGroupParent_PeriodicChallenge;
			}
			return windowGroupParent_General;
		}

		/// <summary>
		/// Generate window gropu in active scene
		/// </summary>
		/// <param name="windowGroupParent"></param>
		private void GenerateWindowGroup(Transform windowGroupParent)
		{
			foreach(SceneWindowGroupStruct sceneStruct in uiSettings.sceneWindowGroupStruct)
			{
				// Exact, case-sensitive comparison of scene names.
				if(sceneStruct.sceneName == SceneManager.GetActiveScene().name)
				{
					foreach(WindowGroupStruct windowGroup in sceneStruct.windowGroupList)
					{
						//Instantiate Window Group
						GameObject groupPrefab = AddWindowGroup(windowGroup, windowGroupParent);

						//Process Window
						GenerateWindow(windowGroup.windowList, groupPrefab.transform);
					}

					// Stops at the first match, so any later entry for the same scene is ignored.
					break;
				}
			}
		}

		/// <summary>
		/// Generate additional widnow group in active scene.
		/// </summary>
		/// <param name="windowGroupParent"></param>
		private void GenerateAdditionalWindowGroup(Transform windowGroupParent)
		{
			GameObject prefab = GetAdditionalWindowGroupPrefab();
			// If the chosen prefab is unassigned, additionalWindowGroupParent stays null and the
			// public AddUIWindow does nothing.
			if(prefab != null)
			{
				GameObject groupPrefab = AddWindowGroup(prefab, ADDITIONAL_WINDOW_GROUP_NAME, windowGroupParent);

				if(groupPrefab != null)
				{
					additionalWindowGroupParent = groupPrefab.transform;
				}
			}
		}

		/// <summary>
		/// Generate and Instantiate Window Prefabs
		/// </summary>
		/// <param name="windowList"></param>
		/// <param name="windowGroupTransform"></param>
		private void GenerateWindow(List<WindowStruct> windowList, Transform windowGroupTransform)
		{
			foreach(WindowStruct window in windowList)
			{
				AddUIWindow(window, windowGroupTransform);
			}
		}

		/// <summary>
		/// Takes the prefab and instance name from the struct.
		/// </summary>
		private GameObject AddWindowGroup(WindowGroupStruct windowGroup, Transform windowGroupParent)
		{
			return AddWindowGroup(windowGroup.windowGroupPrefab, windowGroup.name, windowGroupParent);
		}

		/// <summary>
		/// Instantiate group.
		/// </summary>
		/// <param name="windowGroupPrefab"></param>
		/// <param name="name"></param>
		/// <param name="windowGroupParent"></param>
		private GameObject AddWindowGroup(GameObject windowGroupPrefab, string name, Transform windowGroupParent = null)
		{
			if(windowGroupPrefab == null)
				return null;

			// A null parent falls back to the parent for the active scene.
			if(windowGroupParent == null)
				windowGroupParent = GetWindowGroupParent();

			GameObject groupInstantiate = Instantiate(windowGroupPrefab, windowGroupParent);
			// Resets the position so the group sits at its parent's origin, whatever offset the
			// prefab was saved with.
			groupInstantiate.transform.localPosition = Vector3.zero;
			groupInstantiate.name = name;

			return groupInstantiate;
		}

		/// <summary>
		/// Adds windows after startup; silently does nothing until GenerateAdditionalWindowGroup
		/// has set additionalWindowGroupParent.
		/// </summary>
		public void AddUIWindow(WindowStruct window, bool runTime = false)
		{
			if(additionalWindowGroupParent != null)
			{
				AddUIWindow(window, additionalWindowGroupParent, runTime);
			}
		}

		private void AddUIWindow(WindowStruct window, Transform windowGroupTransform, bool runTime = false)
		{
			//Generate Game Object
			GameObject windowInstantiate = _container.InstantiatePrefab(window.windowPrefab, windowGroupTransform);
			windowInstantiate.transform.localPosition = Vector3.zero;

			//Bind Scripts to Zenject
			ZenjectBinding[] componentBindings = windowInstantiate.GetComponentsInChildren<ZenjectBinding>();
			if(componentBindings != null)
			{
				for(int i = 0; i < componentBindings.Length; i++)
				{
					ZenjectBinding componentBinding = componentBindings[i];

					foreach(Component component in componentBinding.Components)
					{
						if(componentBinding.BindType == ZenjectBinding.BindTypes.AllInterfaces)
						{
							// AllInterfaces binds the instance under each interface its type
							// implements; any other bind type binds its concrete type.
							_container.Bind(component.GetType().Interfaces()).FromInstance(component).AsSingle();
						}
						else
						{
							_container.Bind(component.GetType()).FromInstance(component).AsSingle();
						}
					}
				}
			}

			//Activate Window
			windowInstantiate.SetActive(true);

			//Initialize Window on Model
			Canvas canvas = windowInstantiate.GetComponentInChildren<Canvas>();
			// The window was activated just before this because GetComponentInChildren skips
			// inactive objects by default.
			if(canvas != null)
			{
				canvas.enabled = window.isCanvasEnabledOnInit;
				// overrideSorting makes orderInLayer control stacking, whatever the sorting order
				// of the parent canvas is.
				canvas.overrideSorting = true;
				canvas.sortingOrder = window.orderInLayer;
			}
			else
			{
				Debug.LogWarningFormat("[UI] Canvas component is not found in {0} game object", windowInstantiate.name);
			}

			// Applies the window's configured start state only after binding and canvas setup are
			// done.
			windowInstantiate.SetActive(window.isEnabledOnInit);

			//Init UI Window Component
			UIWindowBehaviour uiWindowBehaviour = windowInstantiate.GetComponentInChildren<UIWindowBehaviour>();
			if(uiWindowBehaviour != null)
			{
				uiModel.AddWindowBehaviour(uiWindowBehaviour);

				if(runTime)
				{
					// Windows added after startup are also passed to the runtime registration,
					// since uiModel.Init has already run.
					uiModel.AddWindowBehaviourOnRuntime(uiWindowBehaviour);
				}
			}
			else
			{
				Debug.LogWarningFormat("[UI] UIWindowBehaviour component is not found in {0} game object", windowInstantiate.name);
			}
		}

		/// <summary>
		/// Initialize UI Model
		/// </summary>
		private void InitUIModel()
		{
			// Called only after every window has been added through AddWindowBehaviour.
			uiModel.Init();
		}
	}
}
