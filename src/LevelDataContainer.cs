/*
 * Loads level definitions from JSON text assets under the Resources folder Data/LevelData and
 * turns them into LevelData objects, or back into JSON, using one shared serializer setting.
 * Lookups by level number load the asset "Level N" and keep only the most recently loaded level in
 * a static cache.
 */
using System.Collections.Generic;
using Vellaro.Utilities;
using UnityEngine;
using Newtonsoft.Json;
using Fentaza.Dreamscapes;

public class LevelDataContainer
{
	public static List<TextAsset> levelDatas = new List<TextAsset>();

	static int lastCachedLevelIndex = 0;
	static LevelData lastCachedLevelData;
	static JsonSerializerSettings _settings;

	public static JsonSerializerSettings SerializerSettings
	{get {
			// The settings object is created on first use and then reused. TypeNameHandling.Auto
			// writes a $type entry when a value's runtime type differs from its declared type, so
			// subclasses inside level data survive a round trip.
			if (_settings == null) {
				_settings = new JsonSerializerSettings () {
					TypeNameHandling = TypeNameHandling.Auto
				};
			}
			return _settings;
		}}

	public static LevelData GetLevelData(string levelJson)
	{
		var result = JsonConvert.DeserializeObject<LevelData>(levelJson, SerializerSettings);
		return result;
	}
	public static LevelData GetLevelData(string levelName, string levelJson)
	{
		var result = JsonConvert.DeserializeObject<LevelData>(levelJson, SerializerSettings);
		// The given name replaces whatever LevelName the JSON carried, so assets loaded through
		// the TextAsset overload are named after the asset.
		result.LevelName = levelName;
		return result;
	}
	public static string SerializeLevelData(LevelData levelData)
	{
		var json = JsonConvert.SerializeObject(levelData, SerializerSettings);
		return json;
	}
	public static LevelData GetLevelData(TextAsset levelDataText)
	{
		var result = GetLevelData(levelDataText.name, levelDataText.text);
		return result;
	}
	public static void ReloadLevel () {
		// Clears and refills the asset list. GetLevelFromLevelNumber loads by path and does not
		// read this list.
		levelDatas.Clear ();
		var allTextAsset = Resources.LoadAll<TextAsset>("Data/LevelData/");
		for (int i = 0, len = allTextAsset.Length; i < len; ++i) {
			levelDatas.Add(allTextAsset[i]);
		}
	}
	public static TextAsset GetLevelTextFromLevelNumber(int levelIndex)
	{
		// For example, level 7 resolves to the resource path "Data/LevelData/Level 7".
		var levelFile = Resources.Load<TextAsset>("Data/LevelData/"+ "Level " + levelIndex);
		return levelFile;
	}
	public static LevelData GetLevelFromLevelNumber(int levelIndex)
	{
		// The cache holds one level. The null check keeps the initial index of 0 from matching
		// before anything is loaded. The returned object is shared, so changes made by one caller
		// are seen by the next caller asking for that level.
		if (levelIndex == lastCachedLevelIndex && lastCachedLevelData != null) {
			return lastCachedLevelData;
		}
		TextAsset levelTxt = GetLevelTextFromLevelNumber (levelIndex);

		if (levelTxt != null) {
			LevelData levelData = GetLevelData (levelTxt);
			lastCachedLevelIndex = levelIndex;
			lastCachedLevelData = levelData;
			return levelData;
		}
		// A missing asset returns null and leaves the cache as it was.
		return null;
	}
}
