// A decoration stacked on a tile, with its remaining hit points.
using System;

namespace Fentaza.Dreamscapes
{
    [Serializable]
    public class TileDecorationEntityData : EntityBehaviourData, IHealth
    {
        public int Hp = 1;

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
