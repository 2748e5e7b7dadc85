/*
 * Describes one puzzle level as a grid of tile properties, plus the rules, the goals and the pool
 * of tiles that may be spawned at random, and is read from and written to JSON. Goals are kept as
 * a map from asset id to target count and turned into Goal objects on request. Each pool entry
 * carries a limit, where -1 means unlimited and other values are adjusted through
 * AddTileDataLimit. The selection methods filter the pool by that limit, by sugar-rush-only flags,
 * by an exclusion list and by matchability before picking one entry at random. GetInitialCount
 * scans the board to count how often an asset appears.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Vellaro.Utilities;
using Newtonsoft.Json;
using System.Linq;
using System.Runtime.Serialization;
namespace Fentaza.Dreamscapes
{
	/// <summary>
	/// Because of [DataContract], Json.NET serializes only members marked [DataMember] or
	/// [JsonProperty]. That is why private fields carry the attribute and why Column and Row are
	/// not stored.
	/// </summary>
	[Serializable]
	[DataContract]
	public class LevelData
	{
		/// <summary>
		/// These defaults apply before deserialization, so a level whose JSON omits the rule keeps
		/// a limited-move rule with 20 moves.
		/// </summary>
		public LevelData()
		{
			Rule = RuleType.LIMITED_MOVE;
			RuleLimit = 20;
		}

		private string levelName = "DefaultLevel";
		[DataMember]
		public string LevelName {
			get {
				return levelName;
			}
			set {
				levelName = value;
			}
		}
		[DataMember]
		[JsonProperty ("TilePropertiesArray")]
		public TileProperties[,] TilePropertiesArray { get; set; }
		[DataMember]
		[JsonProperty ("ToMatchTileIds")]
		private Dictionary<string, int> toMatchTileIdDict = new Dictionary<string, int>();
		[DataMember]
		[JsonProperty("RandomTileDatas")]
		List<RandomTileData> randomTileDatas = new List<RandomTileData>();
		[DataMember]
		[JsonProperty("SpecialEntities")]
		public List<EntityBehaviourData> specialEntities;
		[DataMember]
		[JsonProperty("RuleType")]
		public RuleType Rule { get; set;}
		[DataMember]
		[JsonProperty("GoalType")]
		public GoalType Goal { get; set;}

		/// <summary>
		/// Column is the first array dimension and Row the second, matching the [col,row] indexing
		/// used by GenerateNewBoard. Both throw if the array has not been set.
		/// </summary>
		public int Column { get{ return TilePropertiesArray.GetLength (0); } }
		public int Row { get { return TilePropertiesArray.GetLength (1); } }

		public List<Goal> GetGoals()
		{
			List<Goal> goals = new List<Goal> ();
			var tileStrings = new List<string>(toMatchTileIdDict.Keys);
			foreach (var tileString in tileStrings) {
				// Each key of the goal map is used as an asset id to load its data. The target
				// count comes from the map value, and the icon and goal type come from the loaded
				// asset.
				var targetData = AbstractAssetDataLoader.GetData<AbstractAssetData> (tileString);

				Goal goal = new Goal ();
				goal.dataTarget = targetData;
				goal.target = toMatchTileIdDict [tileString];
				goal.goalIcon = targetData.Sprite;
				goal.goalType = targetData.goalType;

				goals.Add (goal);
			}
			return goals;
		}
		[DataMember]
		public int RuleLimit { get; set;}
		public List<RandomTileData> RandomTilesList {
			get {
				return randomTileDatas;
			}
		}
		[DataMember]
		public bool IsHardLevel { get; set;}
		[DataMember]
		public bool IsSpecialLevel { get; set;}
		[DataMember]
		public bool HasSugarRush = true;
		[DataMember]
		[JsonProperty("Threat")]
		public float threatLevel = 1.0f;
		[DataMember]
		public string Description { get; set;}

		public Dictionary<string, int> ToMatchTileIdDict {
			get {
				return toMatchTileIdDict;
			}
		}
		public List<AbstractAssetData> TilesToMatch {
			get {
				var tileKeys = toMatchTileIdDict.Keys.ToList ();
				var tiles = new List<AbstractAssetData> ();
				for (int i = 0; i < tileKeys.Count; ++i) {
					tiles.Add (TileDataCenter.Instance.GetData<AbstractAssetData> (tileKeys [i], false));
				}
				return tiles;
			}
		}
		public List<RandomTileData> GetRandomTileDataList (bool init = false, List<TileData> excludedTile=null, bool isWin=false, bool includeNotMatchable=true)
		{
			// An empty pool throws rather than returning an empty list, but the filtering below
			// can still produce an empty result.
			if (randomTileDatas.Count == 0) {
				throw new Exception ("No TileData available to get");
			}
			List<RandomTileData> availableData = new List<RandomTileData>();
			for (int i = 0, len = randomTileDatas.Count; i < len; ++i) {
				// The lookup finds the first pool entry with equal TileData, so for unique entries
				// this is the entry's own Limit.
				int tempDataLimit = GetTileDataLimit (randomTileDatas [i].TileData);
				
				// Entries flagged SugarRushOnly are offered only when isWin is true.
				if (!isWin && randomTileDatas[i].SugarRushOnly) {
					continue;
				}
				// A limit of -1 marks an unlimited entry, which is always offered. A limited entry
				// is offered only outside init and only while its limit is above zero. For
				// example, limit 2 is offered during play, limit 0 is not, and neither is offered
				// when init is true.
				if (tempDataLimit == -1) {
					availableData.Add (randomTileDatas[i]);
				} else {
					if (!init && tempDataLimit > 0) {
						availableData.Add (randomTileDatas[i]);
					}
				}
			}
			// remove excluded data
			if (excludedTile != null) {
				for (int i = 0, len = excludedTile.Count; i < len; ++i) {
					var currTileData = excludedTile [i];
					// Only the first entry equal to each excluded tile is removed. The break keeps
					// the cached count from running past the shortened list.
					for (int j = 0, count = availableData.Count; j< count; ++j) {
						if (availableData [j].TileData.Equals (currTileData)) {
							availableData.RemoveAt (j);
							break;
						}
					}
				}
			}
			// remove non-matchable
			if (!includeNotMatchable) {
				// The index advances only when nothing was removed, so the element that shifts
				// into slot i after RemoveAt is still checked.
				for (int i = 0; i< availableData.Count;) {
					if (!availableData [i].TileData.matchable) {
						availableData.RemoveAt (i);
					} else {
						i++;
					}
				}
			}
			return availableData;
		}
		public TileData GetRandomTileData (bool init = false, List<TileData> excludedTile=null, bool isWin=false, bool includeNotMatchable=true)
		{
			var availableData = GetRandomTileDataList (init, excludedTile, isWin, includeNotMatchable);
			var availableCount = availableData.Count;

			if (availableCount > 0) {
				// Picks from the filtered list. The null check covers a pool entry whose TileData
				// is missing.
				int randIndex = MathUtils.RandomRange (0, availableData.Count - 1);
				TileData tileData = availableData [randIndex].TileData;
				if (tileData == null) {
					throw new Exception ("No TileData available to get");
				}
				return tileData;
			}
			return null;
		}
		/// <summary>
		/// Gets the random matchable TileData. Available TileDatas will specify the "matchable" flag, call this function instead to get matchable TileDatas.
		/// </summary>
		/// <returns>The random matchable tile data.</returns>
		/// <param name="init">If set to <c>true</c> init.</param>
		public TileData GetRandomMatchableTileData (bool init = false, List<TileData> excludedTile=null, bool isWin=false, bool includeNotMatchable=true)
		{
			// This variant removes non-matchable entries itself after the shared filtering, so the
			// includeNotMatchable argument has no effect on what it can return.
			var availableData = GetRandomTileDataList (init, excludedTile, isWin, includeNotMatchable);

			// remove non-matchable
			for (int i = 0; i< availableData.Count;) {
				if (!availableData [i].TileData.matchable) {
					availableData.RemoveAt (i);
				} else {
					i++;
				}
			}

			var availableCount = availableData.Count;

			if (availableCount > 0) {
				int randIndex = MathUtils.RandomRange (0, availableData.Count - 1);
				var tileData = availableData [randIndex].TileData;
				if (tileData == null) {
					throw new Exception ("No TileData available to get");
				}
				return tileData;
			}
			return null;
		}
		public List<RandomTileData> GetAllTileDataLimit()
		{
			return randomTileDatas;
		}
		public int GetTileDataLimit(TileData tileData)
		{
			// Returns -1 both when the tile is absent from the pool and when its entry is
			// unlimited, so this value does not tell the two apart.
			RandomTileData rt = randomTileDatas.Find((RandomTileData td) => { return td.TileData.Equals (tileData); });
			if (rt != null) {
				return rt.Limit;
			}
			return -1;
		}
		public bool RandomContainTileData(TileData tileData)
		{
			RandomTileData rt = randomTileDatas.Find((RandomTileData td) => { return td.TileData.Equals (tileData); });
			if (rt != null) {
				return true;
			}
			return false;
		}
		public void SetTileDataLimit(TileData tileData, int dataLimit)
		{
			// The tile must be in the pool, since the found entry is used without a check.
			RandomTileData rt = randomTileDatas.Find((RandomTileData td) => { return td.TileData.Equals (tileData); });
			rt.Limit = dataLimit;
		}
		public void AddTileDataLimit(TileData tileData, int addition)
		{
			RandomTileData rt = randomTileDatas.Find((RandomTileData td) => { return td.TileData.Equals (tileData); });
			if (rt != null)
			{
				int dataLimit = rt.Limit;
				// Decreases apply only while the limit is positive, and increases apply only to
				// limited entries. For example, limit 3 with -1 becomes 2, limit 0 with -1 stays
				// 0, and an unlimited -1 with +2 stays -1.
				if (addition < 0) { 
					if (dataLimit > 0) {
						rt.Limit += addition;
					}
				} else {
					if (dataLimit != -1) {
						rt.Limit += addition;
					}
				}
			}
		}
		public void GenerateNewBoard (int columns, int rows, TileData defaultTileData, GridData defaultGridData)
		{
			// Replaces any existing board. Every cell gets its own copies of the default tile and
			// grid data, sized 1x1 at its column and row, and is marked random.
			TilePropertiesArray = new TileProperties[ columns, rows ];
			var cols = TilePropertiesArray.GetLength( 0 );
			var rws = TilePropertiesArray.GetLength( 1 );

			for( int c = 0; c < cols; ++c )
			{
				for( int r = 0; r < rws; ++r )
				{
					var cloned = new TileEntityData (defaultTileData);
					cloned.Init (defaultTileData);
					cloned.col = c;
					cloned.row = r;
					cloned.width = 1;
					cloned.height = 1;

					var clonedGrid = new GridEntityData (defaultGridData);
					clonedGrid.Init (defaultGridData);
					clonedGrid.col = c;
					clonedGrid.row = r;
					clonedGrid.width = 1;
					clonedGrid.height = 1;

					TilePropertiesArray[c,r] = new TileProperties () {
						Position = new Vector2Int (c, r),
						TileEntityData = cloned,
						GridEntityData = clonedGrid,
						IsRandom = true
					};
					// Row 0 cells are marked as spawners, so each column spawns from its first
					// row.
					if(r == 0)
					{
						TilePropertiesArray [c, r].IsSpawner = true;
					}
				}
			}
		}
		public void InitSpecialTiles()
		{
			// Replaces the list with a new empty one, dropping any special entities already
			// present.
			specialEntities = new List<EntityBehaviourData>();
		}
		public int GetInitialCount(AbstractAssetData aad)
		{
			int count = 0;
			bool isSpecialData = false;
			for (int j = 0; j < Column; j++) {
				for (int k = 0; k < Row; k++) {
					// Which board layer is compared depends on the asset's runtime type.
					// Decoration layers can hold several entries per cell, and each match is
					// counted.
					if (aad is TileData) {
						if (TilePropertiesArray [j, k].TileData.Equals (aad)) {
							count++;
						}
					} else if (aad is GridData) {
						if (TilePropertiesArray [j, k].GridData.Equals (aad)) {
							count++;
						}
					} else if (aad is TileDecorationData) {
						for (int i = 0, len = TilePropertiesArray [j, k].TileDecorationDatas.Count; i < len; ++i) {
							if (TilePropertiesArray [j, k].TileDecorationDatas [i].TileDecorationData.Equals (aad)) {
								count++;
							}
						}
					} else if (aad is GridDecorationData) {
						for (int i = 0, len = TilePropertiesArray [j, k].GridDecorationDatas.Count; i < len; ++i) {
							if (TilePropertiesArray [j, k].GridDecorationDatas [i].GridDecorationData.Equals (aad)) {
								count++;
							}
						}
					} else {
						// Any other asset type is not on the board layers, so the scan stops at
						// the first cell and only the special entity list is counted.
						isSpecialData = true;
						break;
					}
				}
				if (isSpecialData) { 
					break;
				}
			}
			if (isSpecialData)
			{
				for (int i=0, len=specialEntities.Count; i<len; ++i) {
					if (specialEntities [i].entityData.Equals (aad)) {
						count++;
					}
				}
			}
			return count;
		}
	}
}
