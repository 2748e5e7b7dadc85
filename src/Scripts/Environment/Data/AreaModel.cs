/*
 * Editor-created asset that pairs each area with a list of addon game objects. It holds data only.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace Fentaza.Dreamscapes.Environment
{
    [CreateAssetMenu(fileName = "AreaModel", menuName = "Dreamscapes/Environment/Data/Area Model")]
    public class AreaModel : ScriptableObject
    {
        [Serializable]
        public struct AreaData
        {
            public Area Area;
            public List<GameObject> Addons;
        }

        public List<AreaData> AreaDatas;
    }
}
