/*
 * Tile map description read by Newtonsoft.Json from the keys layers, tilesets, tilewidth and
 * tileheight; the JsonProperty attributes let the deserializer fill the private setters.
 */
using Newtonsoft.Json;
using Vellaro.Extensions;
using static Fentaza.Dreamscapes.Environment.TilemapLayer;

namespace Fentaza.Dreamscapes.Environment
{
    [System.Serializable]
    public class TilemapData
    {
        [JsonProperty("layers")]
        public TilemapLayer[] TilemapLayers { get; private set; }

        [JsonProperty("tilesets")]
        public TilesetsData[] TilesetsData { get; private set; }

        [JsonProperty("tilewidth")]
        public int TileWidth { get; private set; }

        [JsonProperty("tileheight")]
        public int TileHeight { get; private set; }
    }
}
