using System;

namespace Fentaza.Dreamscapes
{
    /// <summary>Teleporter pair: receives tiles at (col, row) and spawns them at (spawnerColumn, spawnerRow).</summary>
    [Serializable]
    public class TeleporterData : EntityBehaviourData
    {
        public int spawnerColumn;
        public int spawnerRow;
    }
}
