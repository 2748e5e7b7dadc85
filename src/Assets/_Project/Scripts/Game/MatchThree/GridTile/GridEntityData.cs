// Level/board state of one grid cell: which GridData it is and where it sits.
using System;

namespace Fentaza.Dreamscapes
{
    [Serializable]
    public class GridEntityData : EntityBehaviourData
    {
        public GridEntityData()
        {
        }

        public GridEntityData(GridData gridData)
        {
            entityData = gridData;
        }

        public GridData GridData
        {
            get { return entityData as GridData; }
        }
    }
}
