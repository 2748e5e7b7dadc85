using System;

namespace Fentaza.Dreamscapes
{
    /// <summary>Level/board state of one tile: which TileData it shows and where it sits.</summary>
    [Serializable]
    public class TileEntityData : EntityBehaviourData, IHealth
    {
        public TileEntityData()
        {
        }

        public TileEntityData(TileData tileData)
        {
            entityData = tileData;
        }

        public TileData TileData
        {
            get { return entityData as TileData; }
        }

        public virtual int Health
        {
            get { return 1; }
        }
    }
}
