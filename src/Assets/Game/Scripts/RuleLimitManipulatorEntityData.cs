// Tile that adds to the level's rule limit (moves or time) when it is despawned.
using System;

namespace Fentaza.Dreamscapes
{
    [Serializable]
    public class RuleLimitManipulatorEntityData : TileEntityData
    {
        public int limitAdd = 1;
    }
}
