/*
 * Records which decorations the player has bought, as an obscured reactive string collection, and
 * a string-to-int index map; the constructor creates both empty.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Fentaza.Dreamscapes
{
    [System.Serializable]
    [DataContract]
    public class PlayerDecorationData
    {
        public const string PLAYER_PURCHASED_DECORATION_KEY = "PurchasedDecorations";
        public const string PLAYER_DECORATIONS_INDEXES_KEY = "DecorationsIndexes";

        [DataMember]
        public ObscuredStringReactiveCollection purchasedDecorations;

        /// <summary>
        /// A plain Dictionary: Add throws on a key already present, while the indexer overwrites
        /// it.
        /// </summary>
        [DataMember]
        public Dictionary<string, int> DecorationsIndexes;
        
        public PlayerDecorationData()
        {
            purchasedDecorations = new ObscuredStringReactiveCollection();
            DecorationsIndexes = new Dictionary<string, int>();
        }
    }
}
