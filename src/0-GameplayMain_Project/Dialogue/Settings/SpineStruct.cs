using Spine.Unity;

namespace Dreamscapes.Dialogue.Settings
{
    /// <summary>The Spine skeleton and starting skin used to draw a dialogue actor's portrait.</summary>
    [System.Serializable]
    public struct SpineStruct
    {
        public SkeletonDataAsset SkeletonDataAsset;
        public string initialSkinName;
    }
}
