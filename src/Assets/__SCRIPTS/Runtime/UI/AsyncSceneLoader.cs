// Driver of the 03-Loading scene: shows the loading overlay with a tip, then loads the target scene (LoadingScreenData) in its place.
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using Zenject;

public class AsyncSceneLoader : MonoBehaviour
{
    const float MaxWaitForPreviousUnload = 3f;

    [InjectOptional] private SceneLoaderWrapper.LoadingScreenData loadingScreenData;
    [Inject] private ZenjectSceneLoader sceneLoader;
    [InjectOptional] private LoadingViewController loadingViewController;
    [InjectOptional] private TipsSystem tipsSystem;

    void Start()
    {
        StartCoroutine(LoadTargetScene());
    }

    IEnumerator LoadTargetScene()
    {
        if (string.IsNullOrEmpty(loadingScreenData.sceneName))
        {
            if (loadingViewController != null)
                loadingViewController.DestroyContainer();
            SceneManager.UnloadSceneAsync(gameObject.scene);
            yield break;
        }

        // Becoming the active scene lets SceneLoaderWrapper unload the scene we came from.
        SceneManager.SetActiveScene(gameObject.scene);

        if (loadingViewController != null)
        {
            loadingViewController.PlayEnterAnimation();
            if (tipsSystem != null)
            {
                // A tip only decorates the wait: without one the scene still changes.
                try { loadingViewController.ChangeTips(tipsSystem.GetRandomTipsGO()); }
                catch (System.Exception e) { Debug.LogWarning("AsyncSceneLoader: no loading tip shown (" + e.GetType().Name + ")"); }
            }
        }

        float waited = 0f;
        while (SceneManager.sceneCount > 1 && waited < MaxWaitForPreviousUnload)
        {
            waited += Time.deltaTime;
            yield return null;
        }

        SceneLoaderWrapper.LoadScene(loadingScreenData.sceneName, sceneLoader);
    }
}
