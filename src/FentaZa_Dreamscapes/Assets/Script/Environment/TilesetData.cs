/*
 * Json-backed shapes for tilesets: TilesetData maps integer tile ids, parsed from the keys of the
 * tiles object, to entries that hold an image path, and TilesetsData holds a tileset reference's
 * firstgid and source. Values arrive through private fields and are exposed read-only.
 */
using System.Collections.Generic;
using Vellaro;
using Newtonsoft.Json;
using System;
using System.Runtime.Serialization;
using Vellaro.Extensions;

namespace Fentaza.Dreamscapes.Environment
{
    [System.Serializable]
    [DataContract]
    public class TilesetData
    {
        [JsonProperty("tiles"),DataMember]
        private Dictionary<int, TileImageData> tileImageDatas;

        public Dictionary<int, TileImageData> TileImageDatas { get { return tileImageDatas; } }


        [System.Serializable]
        public class TileImageData
        {
            [JsonProperty("image")]
            private string imagePath;

            public string ImagePath
            {
                get
                {
                    return imagePath;
                }
            }
        }
    }


    [System.Serializable]
    [DataContract]
    public struct TilesetsData
    {
        [JsonProperty("firstgid")]
        private int firstGid;

        /// <summary>
        /// Has no JsonProperty; it is read as source because the struct is a DataContract and this
        /// field is a DataMember.
        /// </summary>
        [DataMember]
        private string source;

        public int FirstGid
        {
            get
            {
                return firstGid;
            }
        }

        public string Source
        {
            get
            {
                return source;
            }
        }

    }
}
