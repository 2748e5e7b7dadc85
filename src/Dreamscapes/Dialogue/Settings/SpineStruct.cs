// The Spine skeleton and starting skin used to draw a dialogue actor's portrait.
using Spine.Unity;

namespace Dreamscapes.Dialogue.Settings
{
    [System.Serializable]
    public struct SpineStruct
    {
        /// <summary>
        /// The skeleton asset and the skin it starts with are set together.
        /// </summary>
        public SkeletonDataAsset SkeletonDataAsset;
        public string initialSkinName;
    }
}
