// A loadout booster (ScriptableObject under Resources/ScriptableObject/Booster Data): its kind, icon and the bombs it places.
using System.Collections.Generic;
using UnityEngine;

namespace Fentaza.Dreamscapes
{
    [CreateAssetMenu(menuName = "Match 3/Booster Data", fileName = "Booster Data", order = 1)]
    public class BoosterData : ScriptableObject, IExplosiveBoosterData
    {
        public BoosterType boosterType;
        public Sprite boosterIcon;
        // Hammers are used during a level; the others are picked in the loadout before it.
        public bool inGameBooster;
        // Shown over the board while the booster's bombs are placed at the start of a level.
        public GameObject boosterViewPrefab;
        public List<ExplosiveData> explosives = new List<ExplosiveData>();

        public List<ExplosiveData> Explosives
        {
            get { return explosives; }
        }
    }
}
