// Teleporter pair: receives tiles at (col, row) and spawns them at (spawnerColumn, spawnerRow).
using System;

namespace Fentaza.Dreamscapes
{
    [Serializable]
    public class TeleporterData : EntityBehaviourData
    {
        public int spawnerColumn;
        public int spawnerRow;
    }
}
