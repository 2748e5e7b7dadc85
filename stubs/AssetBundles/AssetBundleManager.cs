// Stand-in for Unity's AssetBundle Manager (namespace AssetBundles): no bundles are downloaded; an asset "bundleName/assetName" is read from Resources.
using System;
using System.Collections;
using UnityEngine;

namespace AssetBundles
{
    public abstract class AssetBundleLoadOperation : IEnumerator
    {
        public object Current { get { return null; } }
        public bool MoveNext() { return !IsDone(); }
        public void Reset() { }
        public abstract bool IsDone();
    }

    public class AssetBundleLoadManifestOperation : AssetBundleLoadOperation
    {
        public override bool IsDone() { return true; }
    }

    public class AssetBundleLoadAssetOperation : AssetBundleLoadOperation
    {
        readonly UnityEngine.Object asset;

        public AssetBundleLoadAssetOperation(UnityEngine.Object asset) { this.asset = asset; }
        public override bool IsDone() { return true; }
        public T GetAsset<T>() where T : UnityEngine.Object { return asset as T; }
    }

    public static class AssetBundleManager
    {
        public static string BaseDownloadingURL { get; private set; }

        public static void SetSourceAssetBundleURL(string url)
        {
            BaseDownloadingURL = url;
        }

        public static AssetBundleLoadManifestOperation Initialize()
        {
            return new AssetBundleLoadManifestOperation();
        }

        public static AssetBundleLoadAssetOperation LoadAssetAsync(string assetBundleName, string assetName, Type type)
        {
            var asset = Resources.Load(assetBundleName + "/" + assetName, type);
            // Null when Resources has no such asset, where Unity's manager still returns an
            // operation, so callers must check before yielding on it.
            return asset == null ? null : new AssetBundleLoadAssetOperation(asset);
        }
    }
}
