/*
 * Drives scene loading through static state so that only one load runs at a time. Both LoadScene
 * overloads record the active scene as previous, set the target and hook sceneLoaded. The loading
 * scene is loaded additively and any other scene replaces the current one. OnSceneLoaded clears
 * isLoading when the target arrives and fires the finish event for any scene except the loading
 * scene. LoadLoadingScreenToScene loads the loading scene and binds the final destination for
 * AsyncSceneLoader. The async path reports progress through a coroutine.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System;
using System.Collections;
using UniRx;
using Zenject;

/// <summary>
/// Class for managing interaction with Unity Scene Loader
/// </summary>

public static class SceneLoaderWrapper
{
	// Indicates if asynchronous loading operation is currently in progress.
	public static bool isLoading = false;

	public static float loadingProgress = 0f;

	/// <summary>
	/// Start receives the active scene name and the destination scene name.
	/// </summary>
	public static event Action<string, string> eventOnLoadingStart;
	public static event Action eventOnLoadingFinish;

	public struct LoadingScreenData 
	{
		public string sceneName;

		public LoadingScreenData(string sceneName)
		{
			this.sceneName = sceneName;
		}
	}

	private static string previousSceneName = string.Empty;
	private static Action<float> defaultOnNext = (progress => loadingProgress = progress);
	private static Action defaultOnCompleted = (() => {
		isLoading = false;
		loadingProgress = 0f;
	});
	private static readonly Action onLoadingSceneComplete = OnLoadingSceneComplete;
	private static string toLoadSceneName = string.Empty;
	/// <summary>
	/// Non-empty while a trip through the loading screen is pending; only the arrival of a scene
	/// other than the loading scene clears it.
	/// </summary>
	private static string targetLoadingSceneName = string.Empty;
	/// <summary>
	/// Chooses between the observable async path and the direct load, and picks the background
	/// loading priority.
	/// </summary>
	private static bool isLoadAsync = false;
	private static readonly ThreadPriority normalLoadPriority = ThreadPriority.High;
	private static readonly ThreadPriority asyncLoadPriority = ThreadPriority.Low;

	public static string ToLoadSceneName { get { return toLoadSceneName; } }

    public static bool IsLoadingScene(string sceneName)
    {
        return sceneName.Equals("03-Loading");
    }

    public static bool IsMatchThreeScene(string sceneName)
    {
        return sceneName.Equals("05-Match-Three") || sceneName.Equals("07-Match-Three-Event");
    }

    public static void LoadEnvironment(ZenjectSceneLoader sceneLoader, GameState lastGameState, LoadingViewController loadingViewController)
    {
        LoadScene("04-Environment", sceneLoader);
    }

    public static void LoadChooseLevel()
    {
        LoadScene("Choose Level");
    }
    
    public static void LoadGameplay(ZenjectSceneLoader sceneLoader)
    {
        LoadScene("05-Match-Three", sceneLoader);
    }

    public static void LoadGameplayEvent(ZenjectSceneLoader sceneLoader)
    {
        LoadScene("07-Match-Three-Event", sceneLoader);
    }

    public static void LoadLoadingScreenToScene(string sceneName, ZenjectSceneLoader sceneLoader)
    {
        // Further requests are ignored while one is pending, so the first destination wins.
        if(!string.IsNullOrEmpty(targetLoadingSceneName))
        {
            return;
        }

        targetLoadingSceneName = sceneName;

        // Runs as extra bindings for the loading scene's container. For a recognized destination,
        // it raises the start event and binds LoadingScreenData for injection into
        // AsyncSceneLoader only. For any other destination, it only logs an error.
        Action<DiContainer> handler = (container) =>
        {
            if(IsSceneRecognized(sceneName))
            {
                eventOnLoadingStart?.Invoke(SceneManager.GetActiveScene().name, targetLoadingSceneName);
                container.BindInstance(new LoadingScreenData(sceneName)).WhenInjectedInto<AsyncSceneLoader>();
            }
            else
            {
                Debug.LogErrorFormat("Scene name {0} is not allowed to load using this method overload", sceneName);
            }
        };

        LoadScene("03-Loading", sceneLoader, handler);
    }

    public static void LoadLoadingScreenToMatchThree(ZenjectSceneLoader sceneLoader)
    {
        LoadLoadingScreenToScene("05-Match-Three", sceneLoader);
    }

	public static void UnloadPreviousScene()
	{
		// Matters after the additive load of the loading scene, which leaves the previous scene
		// loaded beside it.
		if (string.IsNullOrEmpty (previousSceneName) || SceneManager.GetActiveScene ().name == previousSceneName) {
			return;
		}

		SceneManager.UnloadSceneAsync (previousSceneName);
	}

	/// <summary>
	/// Wrapper for Zenject SceneLoader.LoadScene().
	/// Loads scene without loading screen.
	/// </summary>
	/// <param name="sceneName">Scene name.</param>
	/// <param name="sceneLoader">Zenject scene loader instance.</param>
	/// <param name="handler">Action which will triggered when scene finish loaded. Use to Bind injection.</param>
	public static void LoadScene(string sceneName, ZenjectSceneLoader sceneLoader, Action<DiContainer> handler = null)
    {
		// Don't load scene that already in progress
		if (isLoading) {
			return;
		}

		isLoading = true;
		Scene scene = SceneManager.GetActiveScene ();
		previousSceneName = scene.name;
		toLoadSceneName = sceneName;

		// Hooked on every load and unhooked by OnSceneLoaded only when the target scene arrives.
		SceneManager.sceneLoaded += OnSceneLoaded;

		SetThreadPriority (isLoadAsync);

		bool isLoadingScene = sceneName == "03-Loading";
		// Additive mode keeps the previous scene alive until OnLoadingSceneComplete unloads it.
		LoadSceneMode loadSceneMode = isLoadingScene ? LoadSceneMode.Additive : LoadSceneMode.Single;
		if (isLoadAsync) {
			Action onCompleted = isLoadingScene ? onLoadingSceneComplete : defaultOnCompleted;
			SubscribeAsyncLoad (sceneLoader.LoadSceneAsync (sceneName, loadSceneMode, handler), null, onCompleted);
		} else {
			sceneLoader.LoadScene (sceneName, loadSceneMode, handler);
		}
	}

	/// <summary>
	/// Follows the same flow as the overload above, but through Unity's SceneManager, with no
	/// container bindings.
	/// </summary>
	public static void LoadScene(string sceneName)
    {
		// Don't load scene that already in progress
		if (isLoading) {
			return;
		}

		Scene scene = SceneManager.GetActiveScene();
		previousSceneName = scene.name;
        toLoadSceneName = sceneName;

        SceneManager.sceneLoaded += OnSceneLoaded;

        isLoading = true;
		SetThreadPriority (isLoadAsync);

		bool isLoadingScene = sceneName == "03-Loading";
		LoadSceneMode loadSceneMode = isLoadingScene ? LoadSceneMode.Additive : LoadSceneMode.Single;
		if (isLoadAsync) {
			Action onCompleted = isLoadingScene ? onLoadingSceneComplete : defaultOnCompleted;
			SubscribeAsyncLoad (SceneManager.LoadSceneAsync (sceneName, loadSceneMode), null, onCompleted);
		} else {
			SceneManager.LoadScene (sceneName, loadSceneMode);
		}
	}
    
    public static bool IsSceneRecognized(string sceneName, bool excludeLoading = true)
    {
        // For example, IsSceneRecognized("03-Loading") is false, but
        // IsSceneRecognized("03-Loading", false) is true.
        bool isRecognized = sceneName == "04-Environment" || sceneName == "Choose Level" || sceneName == "06-Periodic-Challenge-Menu" || IsMatchThreeScene(sceneName);
        
        if(!excludeLoading)
        {
            isRecognized = isRecognized || sceneName == "03-Loading";
        }

        return isRecognized;
    }

	private static void SetThreadPriority(bool isAsync) {
		Application.backgroundLoadingPriority = isAsync ? asyncLoadPriority : normalLoadPriority;
	}

	private static void SubscribeAsyncLoad(AsyncOperation asyncOp, Action<float> onNext = null, Action onCompleted = null) {
		if (onNext == null) {
			onNext = defaultOnNext;
		}

		if (onCompleted == null) {
			onCompleted = defaultOnCompleted;
		}

		Observable.FromCoroutine<float> ((obs) => LoadScreenCoroutine(asyncOp, obs)).Subscribe (onNext, null, onCompleted);

		// Holds back activation, so the coroutine decides when the loaded scene goes live.
		asyncOp.allowSceneActivation = false;
	}

	private static IEnumerator LoadScreenCoroutine(AsyncOperation asyncOp, System.IObserver<float> obs) {
		while (!asyncOp.isDone) {
			obs.OnNext (asyncOp.progress);

			// Unity stops async progress at 0.9 while activation is disallowed. At that point the
			// coroutine sends Awake and Start to each object already in the target scene, yields
			// one frame per object examined, and then allows activation.
			if (asyncOp.progress >= 0.9f && !asyncOp.allowSceneActivation) {
				GameObject[] gameobjects = UnityEngine.Object.FindObjectsOfType<GameObject>();
				foreach (var g in gameobjects) {
					if (g.scene.name == toLoadSceneName) {
						g.SendMessage("Awake", SendMessageOptions.DontRequireReceiver);
						g.SendMessage("Start", SendMessageOptions.DontRequireReceiver);
					}
					yield return null;
				}

				asyncOp.allowSceneActivation = true;
			} else {
				yield return null;
			}
		}

		// Reports the final progress and then completes, which triggers onCompleted.
		obs.OnNext (asyncOp.progress);
		obs.OnCompleted ();
	}

	// Unload last active scene when loading screen loaded
	private static void OnLoadingSceneComplete() {
		Observable.Timer (new TimeSpan(0, 0, 1)).Subscribe (_ => {
			UnloadPreviousScene();
		});
	}

	// When scene loaded, Unity automatically set it as active.
	// Use it to unload loading screen.
	private static void OnSceneLoaded(Scene scene, LoadSceneMode loadSceneMode) {
		// Scenes other than the target are ignored and leave the handler hooked.
		if (toLoadSceneName != scene.name) {
			return;
		}

		SceneManager.sceneLoaded -= OnSceneLoaded;

		// In the async path, onLoadingSceneComplete is already the completion callback, so here it
		// runs only for direct loads.
		if (!isLoadAsync && scene.name == "03-Loading") {
			// When loaded scene is loading screen, hide current scene
			OnLoadingSceneComplete();
		}

		isLoading = false;

		// Arrival of the loading scene is an intermediate step, so the target stays set and no
		// finish event fires.
		if (!scene.name.Equals("03-Loading")) {
			targetLoadingSceneName = string.Empty;

			eventOnLoadingFinish?.Invoke();
		}
	}
}
