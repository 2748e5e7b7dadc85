using System;

namespace Fentaza.Dreamscapes
{
    /// <summary>Board state of a tile producer: its hit points and whether it starts filled.</summary>
    [Serializable]
    public class TileProducerEntityData : TileEntityData
    {
        public enum ProducerFillType
        {
            RANDOM,
            FILLED,
            UNFILLED
        }

        public ProducerFillType fillType = ProducerFillType.RANDOM;
        public int Hp = 1;

        public TileProducerData TileProducerData
        {
            get { return entityData as TileProducerData; }
        }

        public override int Health
        {
            get { return Hp; }
        }
    }
}
