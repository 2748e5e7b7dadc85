// The driver of the 03-Loading scene: shows the loading overlay with a tip, lets the previous scene be unloaded,
// then loads the target scene (LoadingScreenData) in its place.
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using Zenject;

public class AsyncSceneLoader : MonoBehaviour
{
    const float MaxWaitForPreviousUnload = 3f;

    [Inject] private SceneLoaderWrapper.LoadingScreenData loadingScreenData;
    [Inject] private ZenjectSceneLoader sceneLoader;
    [InjectOptional] private LoadingViewController loadingViewController;
    [InjectOptional] private TipsSystem tipsSystem;

    void Start()
    {
        StartCoroutine(LoadTargetScene());
    }

    IEnumerator LoadTargetScene()
    {
        // Becoming the active scene lets SceneLoaderWrapper unload the scene we came from.
        SceneManager.SetActiveScene(gameObject.scene);

        if (loadingViewController != null)
        {
            loadingViewController.PlayEnterAnimation();
            if (tipsSystem != null)
            {
                GameObject tips = null;
                try { tips = tipsSystem.GetRandomTipsGO(); }
                catch (System.IndexOutOfRangeException) { Debug.LogWarning("AsyncSceneLoader: no loading tips found"); }
                if (tips != null)
                    loadingViewController.ChangeTips(tips);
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
