/*
 * Sums up a level's content as figures. LevelDataOverviewResult.GetDataFromLevel scores a level by
 * its number: it scans the board through LevelDataCrawlerUtility, weighs each name's hit points by
 * its threat value, and copies goal, rule and variation figures. LevelDataOverview instead reads a
 * LevelData in its constructor. Five queries there each fill a pair of pipe-terminated strings,
 * one of names and one of amounts, for goals, random tiles, pieces, tile decorations and grid
 * decorations.
 */
using UnityEngine;
using System.Collections;
using Zenject;
using System;
using System.Collections.Generic;
using System.Linq;
using Fentaza.Dreamscapes;
using Newtonsoft.Json;
using System.Text;
using Fentaza.Dreamscapes.Utility;
using System.Runtime.Serialization;

namespace Fentaza.Dreamscapes.Utility
{
	[Serializable]
	public class LevelDataOverviewResult
	{
		[DataMember]
		public int level;
        [DataMember]
		public int totalThreat;
        [DataMember]
		public int totalHP;
        [DataMember]
        public string goalType;
        [DataMember]
        public int goalAmount;
        [DataMember]
		public int maxRule;
		[DataMember]
		public bool isHard;
        [DataMember]
        public int variation;

		/// <summary>
		/// Returns null when no level has that number. Threat is weight times hit points for each
		/// name found in the threat table, plus the Random and Fillable weights times their cell
		/// counts. With Crate=5 over 4 HP, Random=1 over 3 cells and Fillable=1 over 2 cells,
		/// totalThreat is 25. Names not in the table add nothing.
		/// </summary>
		public static LevelDataOverviewResult GetDataFromLevel(int level, List<ThreatData> threatData)
		{
			LevelData currentLevelData = LevelDataContainer.GetLevelFromLevelNumber(level);

			if (currentLevelData != null)
			{
				LevelDataOverviewResult levelDataOverview = new LevelDataOverviewResult();
				levelDataOverview.level = level;

				Dictionary<string, int> dictionaryThreatData = LevelDataCrawlerUtility.PopulateThreatData(threatData);
				LevelDataCrawlerResult levelDataCrawlerResult = LevelDataCrawlerUtility.GetLevelDataOverview(currentLevelData);

				foreach (var item in levelDataCrawlerResult.levelDataBoardData)
				{
					if (dictionaryThreatData.ContainsKey(item.Key) == true)
					{
						levelDataOverview.totalThreat += dictionaryThreatData[item.Key] * item.Value;
					}
				}

				if (dictionaryThreatData.ContainsKey("Random") == true)
				{
					levelDataOverview.totalThreat += dictionaryThreatData["Random"] * levelDataCrawlerResult.randomCount;
				}
				else
				{
					// A missing Random or Fillable weight only logs an error, and those cells then
					// add no threat.
					Debug.LogError("Level Data Crawler Random Key Not Found");
				}

                if (dictionaryThreatData.ContainsKey("Fillable") == true)
                {
                    levelDataOverview.totalThreat += dictionaryThreatData["Fillable"] * levelDataCrawlerResult.fillableCount;
                }
                else
                {
                    Debug.LogError("Level Data Crawler Fillable Key Not Found");
                }

                levelDataOverview.totalHP = levelDataCrawlerResult.TotalHP;
                // Goal type and amount come from the first goal only, so the level needs at least
                // one goal.
                levelDataOverview.goalType = currentLevelData.GetGoals()[0].dataTarget.name;
                levelDataOverview.goalAmount = currentLevelData.GetGoals()[0].target;
                levelDataOverview.maxRule = currentLevelData.RuleLimit;
                levelDataOverview.isHard = currentLevelData.IsHardLevel;
                // Variation is the number of entries in the random tile list.
                levelDataOverview.variation = currentLevelData.RandomTilesList.Count;

				return levelDataOverview;
			}

			return null;
		}
	}

	[Serializable]
	public class LevelDataOverview
	{
		public string ID;
		public bool isHardLevel;
		public int ruleLimit;
		public RuleType ruleType;

		/// <summary>
		/// Each Ids field and its Amounts, Limits or Hps partner are filled together in the same
		/// order, so the Nth name goes with the Nth value.
		/// </summary>
		[Header("Match Goal")]
		public string goalIds;
		public string goalAmounts;

		[Header("Random")]
		public string randomIds;
		public string randomLimits;

		[Header("Pieces")]
		public string piecesIds;
		public string piecesAmounts;

		[Header("Tile Buffs")]
		public string tileBuffIds;
		public string tileBuffHps;

		[Header("Ground Buffs")]
		public string groundBuffIds;
		public string groundBuffAmounts;

		public LevelDataOverview()
		{
		}

		/// <summary>
		/// Each query below fills its own pair of string fields and doesn't depend on the others.
		/// </summary>
		public LevelDataOverview(LevelData lvData)
		{
			ID = lvData.LevelName;
			isHardLevel = lvData.IsHardLevel;
			ruleLimit = lvData.RuleLimit;
			ruleType = lvData.Rule;
			QueryGoal(lvData);
			QueryRandoms(lvData);
			QueryPieces(lvData);
			QueryTileDecoration(lvData);
			QueryGridDecoration(lvData);
		}

		void QueryGoal(LevelData lvData)
		{
			AssignToStringOfKeysValues(lvData.ToMatchTileIdDict, out goalIds, out goalAmounts);
		}

		void QueryRandoms(LevelData lvData)
		{
			Dictionary<string, int> randomTilesDict = new Dictionary<string, int>();
			int randomTilesListCount = lvData.RandomTilesList.Count;
			for (int i = 0; i < randomTilesListCount; i++)
			{
				RandomTileData rtd = lvData.RandomTilesList[i];
				// Dictionary.Add throws if two random tile entries have the same TileDataName.
				randomTilesDict.Add(rtd.TileDataName, rtd.Limit);
			}

			AssignToStringOfKeysValues(randomTilesDict, out randomIds, out randomLimits);
		}

		void QueryPieces(LevelData lvData)
		{
			// Cast flattens the 2D array into one sequence. The query is deferred, so each Where
			// below runs it again.
			var entities = from tile in lvData.TilePropertiesArray.Cast<TileProperties>()
						   select tile;

			var distinct = GetDistinct(entities, x => x.TileEntityData.EntityDataName);
			Dictionary<string, int> data = new Dictionary<string, int>();

			int distinctCount = distinct.Count;
			string currentKey;
			int entitiesValue;
			for (int i = 0; i < distinctCount; i++)
			{
				currentKey = distinct[i];
				if (currentKey == "None")
					continue;
				
				// Counts only non-random cells with this name, so a name seen only on random cells
				// is left out. The lambda reads distinct[i] while i still holds the current index,
				// because Count() runs at once.
				entitiesValue = entities.Where(x => x.TileEntityData.EntityDataName == distinct[i] && x.IsRandom == false).Count();
				if (entitiesValue != 0)
					data.Add(currentKey, entitiesValue);
			}

			int randomCount = entities.Where(x => x.IsRandom == true).Count();
			if (randomCount != 0)
				data.Add("Random", randomCount);

			// A fillable cell is an empty tile on a grid named "Normal Grid"; IsRandom is not
			// checked here.
			int fillableCount = entities.Where(x => x.TileEntityData.EntityDataName == "None" && x.GridEntityData.EntityDataName == "Normal Grid").Count();
			if (fillableCount != 0)
				data.Add("Fillable", fillableCount);

			AssignToStringOfKeysValues(data, out piecesIds, out piecesAmounts);
		}

		void QueryTileDecoration(LevelData lvData)
		{
			TileProperties[] tps = (from tile in lvData.TilePropertiesArray.Cast<TileProperties>() select tile).ToArray();
			List<TileDecorationEntityData> entities = new List<TileDecorationEntityData>();

			for (int i = 0; i < tps.Length; i++)
			{
				List<TileDecorationEntityData> collections = (from decor in tps[i].TileDecorationDatas.Cast<TileDecorationEntityData>() select decor).ToList();
				entities.AddRange(collections);
			}

			List<string> distinct = (from x in entities select x.EntityDataName).Distinct().ToList();
			Dictionary<string, int> data = new Dictionary<string, int>();

			int distinctCount = distinct.Count;
			TileDecorationEntityData[] total;
			int score;
			for (int i = 0; i < distinctCount; i++)
			{
				// Hit points are summed per name, so Ice decorations with Hp 2 and 1 give Ice 3.
				total = (from x in entities where x.EntityDataName == distinct[i] select x).ToArray();

				score = 0;
				for (int j = 0; j < total.Length; j++)
				{
					score += total[j].Hp;
				}

				data.Add(distinct[i], score);
			}

			AssignToStringOfKeysValues(data, out tileBuffIds, out tileBuffHps);
		}

		void QueryGridDecoration(LevelData lvData)
		{
			TileProperties[] tps = (from tile in lvData.TilePropertiesArray.Cast<TileProperties>() select tile).ToArray();
			List<GridDecorationEntityData> entities = new List<GridDecorationEntityData>();

			for (int i = 0; i < tps.Length; i++)
			{
				List<GridDecorationEntityData> collections = (from decor in tps[i].GridDecorationDatas.Cast<GridDecorationEntityData>() select decor).ToList();
				entities.AddRange(collections);
			}

			List<string> distinct = (from x in entities select x.EntityDataName).Distinct().ToList();
			Dictionary<string, int> data = new Dictionary<string, int>();

			int distinctCount = distinct.Count;
			int score;
			for (int i = 0; i < distinctCount; i++)
			{
				// Unlike tile decorations, grid decorations are counted per name rather than
				// summed by Hp.
				score = entities.Where(x => x.EntityDataName == distinct[i]).Count();
				data.Add(distinct[i], score);
			}

			AssignToStringOfKeysValues(data, out groundBuffIds, out groundBuffAmounts);
		}

		/// <summary>
		/// Every key and value is followed by '|', the last one included, so {A:2, B:5} gives
		/// "A|B|" and "2|5|". Order follows the dictionary's enumeration.
		/// </summary>
		void AssignToStringOfKeysValues<T, U>(Dictionary<T, U> dict, out string keys, out string values)
		{
			StringBuilder sb_k = new StringBuilder();
			StringBuilder sb_v = new StringBuilder();
			foreach (var item in dict)
			{
				sb_k.Append(item.Key.ToString()).Append('|');
				sb_v.Append(item.Value.ToString()).Append('|');
			}

			keys = sb_k.ToString();
			values = sb_v.ToString();

		}

		/// <summary>
		/// Maps each cell to a name with the selector and removes duplicate names.
		/// </summary>
		List<string> GetDistinct(IEnumerable<TileProperties> enumerable, Func<TileProperties, string> selector)
		{
			return (from x in enumerable select selector(x)).Distinct().ToList();
		}
	}
}
