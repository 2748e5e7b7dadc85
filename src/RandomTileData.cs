using System;
using Newtonsoft.Json;

namespace Fentaza.Dreamscapes
{
    /// <summary>A tile that the level may spawn at random, with how many may still be spawned (-1 = no limit).</summary>
    [Serializable]
    [JsonObject(MemberSerialization.OptIn)]
    public class RandomTileData
    {
        [JsonProperty("TileData")]
        public string TileDataName;

        [JsonProperty("Limit")]
        public int Limit = -1;

        [JsonProperty("SugarRushOnly")]
        public bool SugarRushOnly;

        private TileData tileData;

        public TileData TileData
        {
            get
            {
                if (tileData == null && !string.IsNullOrEmpty(TileDataName))
                {
                    tileData = AbstractAssetDataLoader.GetData<TileData>(TileDataName);
                }
                return tileData;
            }
        }
    }
}
