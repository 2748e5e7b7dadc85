/*
 * Runs the loading screen around scene changes. Its canvas survives scene loads. When the target
 * scene named by SceneLoaderWrapper finishes loading, it waits, hides the black background, plays
 * the exit animation and then destroys the canvas. Callers can also play the enter or exit
 * animation directly and place a tips object in the slot.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadingViewController : MonoBehaviour
{
    const string LOADING_ENTER_ANIM_KEY = "Loading-Enter";
    const string LOADING_EXIT_ANIM_KEY = "Loading-Exit";

    public Transform tipsSlot;
    public Animator animator;

    [SerializeField] Canvas canvas;
    [SerializeField] GameObject blackBackground;

    #region Unity Methods

    private void Awake()
    {
        SceneManager.sceneLoaded += OnSceneLoaded;
        DontDestroyOnLoad();
    }

    private void OnDestroy()
    {
        SceneManager.sceneLoaded -= OnSceneLoaded;
    }

    private void OnSceneLoaded(Scene scene, LoadSceneMode loadSceneMode)
    {
        // Ignores every scene load except the awaited target, and never reacts to the loading
        // scene itself.
        if (scene.name != SceneLoaderWrapper.ToLoadSceneName || scene.name == "03-Loading")
        {
            return;
        }

        StartCoroutine(CoTransitionExit());
    }

    #endregion

    /// <summary>
    /// Waits 1 second before starting the exit animation, then 2 more seconds before destroying the
    /// canvas, whether or not the animation has ended by then.
    /// </summary>
    IEnumerator CoTransitionExit()
    {
        yield return new WaitForSeconds(1);
        blackBackground.SetActive(false);
        StartCoroutine(PlayAnimation(LOADING_EXIT_ANIM_KEY));

        yield return new WaitForSeconds(2);
        DestroyContainer();
    }

    /// <summary>
    /// Marks the canvas's GameObject to survive scene loads, so it persists until DestroyContainer
    /// destroys it. Without an assigned canvas, nothing is kept.
    /// </summary>
    public void DontDestroyOnLoad()
    {
        if (canvas == null)
        {
            if (Debug.isDebugBuild)
            {
                Debug.LogWarning("LoadingViewController canvas is not assigned");
            }
        }
        else
        {
            DontDestroyOnLoad(canvas.gameObject);
        }
    }

    /// <summary>
    /// The tip is reparented under the slot, then its local position and scale are reset, so it
    /// sits at the slot's origin at unit scale.
    /// </summary>
    public void ChangeTips(GameObject tips)
    {
        var tipsTransform = tips.transform;
        tipsTransform.SetParent(tipsSlot);

        tipsTransform.localPosition = Vector3.zero;
        tipsTransform.localScale = Vector3.one;
        tips.SetActive(true);

        tips.GetComponent<BasicTips>().SetTipsImage(null);
    }

    public void DestroyContainer()
    {
        Destroy(canvas.gameObject);
    }

    public void PlayEnterAnimation(Action onCompleteCallback = null)
    {
        StartCoroutine(PlayAnimation(LOADING_ENTER_ANIM_KEY, onCompleteCallback));
        if (Debug.isDebugBuild)
        {
            Debug.LogWarning("Remove GC");
        }

        System.GC.Collect();
    }

    public void PlayExitAnimation(Action onCompleteCallback = null)
    {
        Destroy(blackBackground);
        StartCoroutine(PlayAnimation(LOADING_EXIT_ANIM_KEY, onCompleteCallback));
    }

    IEnumerator PlayAnimation(string animationName, Action onCompleteCallback = null)
    {
        animator.Play(animationName);
        // Yields each frame until the current state on layer 0 has played past its end (normalized
        // time above 1) and no transition is running, then fires the callback.
        while ((animator.GetCurrentAnimatorStateInfo(0).normalizedTime <= 1f) || (animator.IsInTransition(0) == true))
        {
            yield return null;
        }

        onCompleteCallback?.Invoke();
    }
}
