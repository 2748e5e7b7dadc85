// A decoration lying on a grid cell (under the tiles), with its remaining hit points.
using System;

namespace Fentaza.Dreamscapes
{
    [Serializable]
    public class GridDecorationEntityData : EntityBehaviourData, IHealth
    {
        public int Hp = 1;

        public GridDecorationData GridDecorationData
        {
            get { return entityData as GridDecorationData; }
        }

        public int Health
        {
            get { return Hp; }
        }
    }
}
