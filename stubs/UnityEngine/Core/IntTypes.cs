// Stand-in for Unity's integer value types RangeInt, RectInt and BoundsInt.
namespace UnityEngine
{
    public struct RangeInt
    {
        public int start, length;
    }
    public struct RectInt
    {
        public int x { get; set; }
        public int y { get; set; }
        public int width { get; set; }
        public int height { get; set; }
    }
    public struct BoundsInt
    {
        public Vector3Int position { get; set; }
        public Vector3Int size { get; set; }
    }
}
