// Water stream cell: the grid the stream pushes its tile to at the end of a turn.
using System;

namespace Fentaza.Dreamscapes
{
    [Serializable]
    public class WaterStreamEntityData : EntityBehaviourData
    {
        public int nextColumn;
        public int nextRow;
    }
}
