/*
 * Loads Unity assets three ways: synchronously from Resources, over HTTP through UniRx's
 * ObservableWWW with a timeout, and asynchronously from asset bundles. Zenject calls Initialize,
 * which starts the bundle manager's setup coroutine. The ready flag is set only when that
 * coroutine completes, and StreamResources refuses bundle loads until then. Bundle loads run as
 * coroutines wrapped in observables, so a caller gets one value and then completion, or an error.
 */
using System;
using System.Collections;
using AssetBundles;
using Zenject;
using UniRx;
using UnityEngine;

public class AssetLoader : IInitializable {

    /// <summary>
    /// Set only by the completion callback of the bundle-manager setup; if setup errors, it stays
    /// false and every bundle request returns an empty stream.
    /// </summary>
    bool assetBundleManagerReady;

    public AssetLoader() {

    }

    #region IInitializable implementation

    public void Initialize() {
        assetBundleManagerReady = false;
        StartInitAssetBundleManagerStream();
    }

    #endregion

    public T LoadResources<T>(string resourcesPath) where T : UnityEngine.Object {
        return Resources.Load<T>(resourcesPath);
    }

    public T[] LoadAllResources<T>(string resourcesPath) where T : UnityEngine.Object {
        return Resources.LoadAll<T>(resourcesPath);
    }

    /// <summary>
    /// Returns the subscription, so disposing it abandons the download. A timeout arrives as an
    /// exception on the error path, where, like any other failure, it is wrapped in WWWError before
    /// reaching onError; with no onError the failure is dropped silently.
    /// </summary>
    public IDisposable LoadResourceWWW(string url, float timeOut, Action<float> onProgress = null, Action<UnityEngine.WWW> onNext = null, Action<WWWError> onError = null, Action onCompleted = null) {

        var wwwProgressStream = new ScheduledNotifier<float>();

        IDisposable disposableSchedule = null;
        if(onProgress != null) {
            disposableSchedule = wwwProgressStream.Subscribe(onProgress);
        }

        return ObservableWWW.GetWWW(url, progress: wwwProgressStream)
            .Timeout(TimeSpan.FromSeconds(timeOut))
            .Finally(() => {
                if(disposableSchedule != null) {
                    disposableSchedule.Dispose();
                }
            })
            .Subscribe(onNext, (Exception obj) => {
                WWWError error = new WWWError(obj);
                if(onError != null) {
                    onError(error);
                }
            }, onCompleted);
    }

    public IObservable<T> StreamResources<T>(string assetBundleName, string assetName) where T : UnityEngine.Object {
        if(assetBundleManagerReady) {
            // Deferred: the coroutine starts only when the caller subscribes, and each
            // subscription starts its own load.
            return Observable.FromCoroutine<T>((obs) => StreamObjectAsync<T>(assetBundleName, assetName, obs));
        } else {
            Debug.LogError("Asset Bundle Manager Not Ready");
            return Observable.Empty<T>();
        }
    }

    private void StartInitAssetBundleManagerStream() {
        InitializeAssetBundleManager().Subscribe(obj => {

        }, (Exception obj) => {

        }, () => {
            assetBundleManagerReady = true;
        });
    }


    private IObservable<Unit> InitializeAssetBundleManager() {

        // Initialize AssetBundleManager
        AssetBundleManager.SetSourceAssetBundleURL(Application.dataPath + "/");

        // The source URL above is assigned eagerly, so it is already in place before the manager's
        // Initialize coroutine runs on subscription.
        return Observable.FromCoroutine<Unit>(Coroutine_InitAssetBundleManager);
    }

    private IEnumerator Coroutine_InitAssetBundleManager(IObserver<Unit> obs) {
        yield return AssetBundleManager.Initialize();
        obs.OnNext(Unit.Default);
        obs.OnCompleted();
    }

    protected IEnumerator StreamObjectAsync<T>(string assetBundleName, string assetName, IObserver<T> obs) where T : UnityEngine.Object {

        float startTime = Time.realtimeSinceStartup;
        var request = AssetBundleManager.LoadAssetAsync(assetBundleName, assetName, typeof(GameObject));
        // A null request means the manager could not start a load for this bundle and asset; the
        // observer gets an error and no value.
        if(request == null) {
            obs.OnError(new Exception("AssetLoader : Asset Bundle Not Found (" + assetBundleName + "-" + assetName + ")"));
            yield break;
        }

        yield return request;

        // A null result is still emitted as a value followed by completion, not as an error; only
        // the log line below tells the two apart.
        T prefab = request.GetAsset<T>();

        obs.OnNext(prefab);
        obs.OnCompleted();

        float elapsedTime = Time.realtimeSinceStartup - startTime;
        Debug.Log(string.Concat(assetName, (prefab != null) ? " was" : " was not", " loaded successfully in ", elapsedTime, " seconds"));
    }
}
