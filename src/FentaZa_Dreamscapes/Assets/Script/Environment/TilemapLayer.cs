/*
 * Represents one layer of tilemap JSON that Newtonsoft fills through the JsonProperty names and
 * private setters. Two computed properties sit on top of the raw data: GidDatas2D reshapes the
 * flat gid array into a row-major grid, and LayerType reads the custom "layerType" property.
 */
using Vellaro;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace Fentaza.Dreamscapes.Environment
{
    [System.Serializable]
    public class TilemapLayer
    {
        public enum TilemapLayerType { View, Objects }
        
        [JsonProperty("name")]
        public string Name { get; private set; }

        [JsonProperty("data")]
        public int[] GidDatas { get; private set; }

        [JsonProperty("visible")]
        public bool Visible { get; private set; }

        /// <summary>
        /// A new array is built on every get. With Width 3, flat index 5 lands at row 1, column 2.
        /// GidDatas must hold at least Width*Height entries, or indexing throws.
        /// </summary>
        public int[,] GidDatas2D
        {
            get
            {                
                if (GidDatas == null)
                {
                    return null;
                }

                var result = new int[Height, Width];
                for (int row = 0; row < Height; row++)
                {
                    for (int column = 0; column < Width; column++)
                    {
                        result[row, column] = GidDatas[row * Width + column];
                    }
                }
                return result;
            }
        }

        [JsonProperty("properties")]
        public Dictionary<string, object> Properties { get; private set; }

        [JsonProperty("width")]
        public int Width { get; private set; }

        [JsonProperty("height")]
        public int Height { get; private set; }

        [JsonProperty("x")]
        public int X { get; private set; }

        [JsonProperty("y")]
        public int Y { get; private set; }

        /// <summary>
        /// With no properties or no "layerType" key, the layer counts as View. A string value is
        /// parsed case-insensitively, so "objects" gives Objects, and an unknown name makes
        /// Enum.Parse throw. Other values are converted to int, so 1 also gives Objects.
        /// </summary>
        public TilemapLayerType LayerType
        {
            get
            {
                if (Properties != null && Properties.ContainsKey("layerType"))
                {
                    var value = Properties["layerType"];
                    if (value is string)
                    {
                        return (TilemapLayerType)Enum.Parse(typeof(TilemapLayerType), (string)value, true);
                    }
                    return (TilemapLayerType)Convert.ToInt32(value);
                }
                else
                {
                    return TilemapLayerType.View;
                }
            }
        }
    }
}
