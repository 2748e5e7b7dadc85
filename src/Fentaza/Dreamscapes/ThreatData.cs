/*
 * A serializable record pairing an ID with a threat weight; the two constants name the keys used
 * for random and fillable cells.
 */
using System;
using System.Runtime.Serialization;

namespace Fentaza.Dreamscapes
{
    [Serializable]
    public class ThreatData
    {
        public const string RANDOM_KEY = "Random";
        public const string FILLABLE_KEY = "Fillable";

        [DataMember]
        public string G2U_ID;
        [DataMember]
        public string ID;
        [DataMember]
        public int threat;
    }
}
