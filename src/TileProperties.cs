using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace Fentaza.Dreamscapes
{
    /// <summary>One cell of a level layout: its tile, grid and the decorations stacked on them.</summary>
    [Serializable]
    [JsonObject(MemberSerialization.OptIn)]
    public class TileProperties
    {
        [JsonProperty("Position")]
        public Vector2Int Position { get; set; }

        [JsonProperty("TileEntityData")]
        public TileEntityData TileEntityData { get; set; }

        [JsonProperty("GridEntityData")]
        public GridEntityData GridEntityData { get; set; }

        [JsonProperty("TileDecorationDatas")]
        public List<TileDecorationEntityData> TileDecorationDatas { get; set; } = new List<TileDecorationEntityData>();

        [JsonProperty("GridDecorationDatas")]
        public List<GridDecorationEntityData> GridDecorationDatas { get; set; } = new List<GridDecorationEntityData>();

        /// <summary>The tile is chosen at random when the board is built.</summary>
        [JsonProperty("IsRandom")]
        public bool IsRandom { get; set; }

        /// <summary>New tiles drop into the board from this cell.</summary>
        [JsonProperty("IsSpawner")]
        public bool IsSpawner { get; set; }

        public TileData TileData
        {
            get { return TileEntityData != null ? TileEntityData.TileData : null; }
        }

        public GridData GridData
        {
            get { return GridEntityData != null ? GridEntityData.entityData as GridData : null; }
        }
    }
}
