/*
 * On Start, raises the background loading priority. Depending on inspector flags, it then warms up
 * the shader variant collection and preloads Spine skeleton data, so that work is done before
 * first use.
 */
using SharpJson;
using Spine;
using Spine.Unity;
using UnityEngine;

public class QualitySettings : MonoBehaviour
{
    [SerializeField] public ShaderVariantCollection ShaderCollection;
    public SkeletonDataAsset[] SpineDataAssets;
    [SerializeField] private bool isWarmedUpShader, isPreCacheSpineAssets;

    void Start()
    {
        Application.backgroundLoadingPriority = ThreadPriority.High;
        // Warm-up is skipped when the collection reports it is already warmed.
        if(!ShaderCollection.isWarmedUp && isWarmedUpShader)ShaderCollection.WarmUp();
        if(isPreCacheSpineAssets) CacheSpineSkeletonData();
    }

    void CacheSpineSkeletonData()
    {
        JsonDecoder test = new JsonDecoder();
        foreach (var skeletonDataAsset in SpineDataAssets)
        {
            // The returned skeleton data is discarded; the call is made only to load it ahead of
            // time.
            skeletonDataAsset.GetSkeletonData(false);
        }
    }

}
