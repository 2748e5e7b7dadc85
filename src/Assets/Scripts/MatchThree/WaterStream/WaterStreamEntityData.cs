using System;

namespace Fentaza.Dreamscapes
{
    /// <summary>Water stream cell: the grid the stream pushes its tile to at the end of a turn.</summary>
    [Serializable]
    public class WaterStreamEntityData : EntityBehaviourData
    {
        public int nextColumn;
        public int nextRow;
    }
}
