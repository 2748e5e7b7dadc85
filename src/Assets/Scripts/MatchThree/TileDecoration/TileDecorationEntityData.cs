using System;

namespace Fentaza.Dreamscapes
{
    /// <summary>A decoration stacked on a tile, with its remaining hit points.</summary>
    [Serializable]
    public class TileDecorationEntityData : EntityBehaviourData, IHealth
    {
        public int Hp = 1;

        public TileDecorationEntityData()
        {
        }

        public TileDecorationEntityData(TileDecorationData tileDecorationData)
        {
            entityData = tileDecorationData;
        }

        public TileDecorationData TileDecorationData
        {
            get { return entityData as TileDecorationData; }
        }

        public int Health
        {
            get { return Hp; }
        }
    }
}
