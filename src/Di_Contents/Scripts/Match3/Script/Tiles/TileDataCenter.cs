/*
 * A lazily loaded singleton asset that indexes tile-related assets by TileId in five dictionaries.
 * Initialize, an inspector button, fills them from Resources folders. GetData chooses a dictionary
 * by the exact requested type. Any other subclass is searched across Special, Tile, Tile
 * Decoration, Grid and Grid Decoration, in that order. Refresh raises OnDataChanged for listeners.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Linq;
using AdvancedInspector;

[CreateAssetMenu(menuName = "Match 3/Tile Data Center", fileName = "TileDataCenter", order = -1)]
public class TileDataCenter : ScriptableObject, IDataChanged
{
    private static TileDataCenter _instance;
    /// <summary>
    /// Loads from a fixed Resources path on first access. If the asset is missing, this returns
    /// null and tries the load again on the next access.
    /// </summary>
    public static TileDataCenter Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = Resources.Load<TileDataCenter>("ScriptableObject/TileDataCenter 1");
            }
            return _instance;
        }
    }

    /// <summary>
    /// Performs the same load as Instance without returning the result, which lets callers fill the
    /// cache ahead of time.
    /// </summary>
    public static void AssignInit()
    {
        if (_instance == null)
        {
            _instance = Resources.Load<TileDataCenter>("ScriptableObject/TileDataCenter 1");
        }
    }

    //============================================
    // DATA
    //============================================

    [Serializable]
    public class StringAbstractAssetData : UDictionary<string, AbstractAssetData>
    {

    }

    /// <summary>
    /// These are keyed by TileId, which is dataName, and are filled only by Initialize.
    /// </summary>
    [ReadOnly] public StringAbstractAssetData GridDatas = new StringAbstractAssetData();
    [ReadOnly] public StringAbstractAssetData TileDatas = new StringAbstractAssetData();
    [ReadOnly] public StringAbstractAssetData TileDecorationDatas = new StringAbstractAssetData();
    [ReadOnly] public StringAbstractAssetData GridDecorationDatas = new StringAbstractAssetData();
    [ReadOnly] public StringAbstractAssetData SpecialDatas = new StringAbstractAssetData();

    public List<Fentaza.Dreamscapes.BoosterData> boosterData = new List<Fentaza.Dreamscapes.BoosterData>();
    
    public GridData defaultGridData;
    public GridData emptyGridData;
    public TileData defaultTileData;
    public TileData emptyTileData;

    public event GenericEventHandler OnDataChanged;

    private void OnEnable()
    {
    }

    /// <summary>
    /// Called by the inspector when the objecte is changed.
    /// </summary>
    public void DataChanged()
    {
    }

    public void Refresh()
    {
        // This is a no-op when nobody has subscribed.
        if (OnDataChanged != null)
            OnDataChanged();
    }

    [Inspect]
    public void Initialize()
    {
        // Clearing first means a second run does not keep assets that have since been removed from
        // Resources.
        GridDatas.Clear();
        TileDatas.Clear();
        TileDecorationDatas.Clear();
        GridDecorationDatas.Clear();
        SpecialDatas.Clear();

        // Listeners are notified at this point, after the clear and before any asset is added
        // back.
        Refresh();

        GridData[] gridDatas = Resources.LoadAll<GridData>("ScriptableObject/Grid Data");
        foreach (var gridData in gridDatas)
        {
            // With duplicate TileIds, the first asset in load order wins and later ones are
            // skipped without notice.
            if (!GridDatas.ContainsKey(gridData.TileId))
            {
                GridDatas.Add(gridData.TileId, gridData);
            }
        }

        TileData[] tileDatas = Resources.LoadAll<TileData>("ScriptableObject/Tile Data");
        TileData[] explosiveDatas = Resources.LoadAll<TileData>("ScriptableObject/Explosive Data");
        // Tile Data entries come first in the joined array, so an explosive that shares a TileId
        // with a tile is skipped.
        TileData[] joinedTileData = new TileData[tileDatas.Length + explosiveDatas.Length];

        System.Array.Copy(tileDatas, joinedTileData, tileDatas.Length);
        System.Array.Copy(explosiveDatas, 0, joinedTileData, tileDatas.Length, explosiveDatas.Length);

        foreach (var tileData in joinedTileData)
        {
            if (!TileDatas.ContainsKey(tileData.TileId))
            {
                TileDatas.Add(tileData.TileId, tileData);
            }
        }

        TileDecorationData[] tileDecorationDatas = Resources.LoadAll<TileDecorationData>("ScriptableObject/Tile Decoration");
        foreach (var tileDecorationData in tileDecorationDatas)
        {
            if (!TileDecorationDatas.ContainsKey(tileDecorationData.TileId))
            {
                TileDecorationDatas.Add(tileDecorationData.TileId, tileDecorationData);
            }
        }

        GridDecorationData[] gridDecorationDatas = Resources.LoadAll<GridDecorationData>("ScriptableObject/Grid Decoration Data");
        foreach (var gridDecorationData in gridDecorationDatas)
        {
            if (!GridDecorationDatas.ContainsKey(gridDecorationData.TileId))
            {
                GridDecorationDatas.Add(gridDecorationData.TileId, gridDecorationData);
            }
        }

        // Loading as the base type accepts assets of any subclass in the Special Data folder.
        AbstractAssetData[] specialDatas = Resources.LoadAll<AbstractAssetData>("ScriptableObject/Special Data");
        foreach (var specialData in specialDatas)
        {
            if (!SpecialDatas.ContainsKey(specialData.TileId))
            {
                SpecialDatas.Add(specialData.TileId, specialData);
            }
        }
    }

    public List<TileData> GetTileDataList()
    {
        List<TileData> tileDataList = new List<TileData>();
        List<AbstractAssetData> list = TileDatas.Values.ToList();
        foreach (var data in list)
        {
            // The as-cast turns any value that is not a TileData into a null list entry instead of
            // throwing.
            tileDataList.Add(data as TileData);
        }

        return tileDataList;
    }

    /// Get matchable Tile Data List
    public List<TileData> GetMatchableTileDataList()
    {
        List<TileData> tileDataList = new List<TileData>();
        List<AbstractAssetData> list = TileDatas.Values.ToList();
        foreach (var data in list)
        {
            // Unlike GetTileDataList, this direct cast throws InvalidCastException for a value
            // that is not a TileData.
            TileData tileData = (TileData)data;
            if (tileData.matchable)
            {
                tileDataList.Add(tileData);
            }
        }

        return tileDataList;
    }

    public T GetData<T>(string key, bool forceInit = false)
        where T : AbstractAssetData, ITileData
    {
        Type dataType = typeof(T);
        StringAbstractAssetData dictionary = null;

        // Only an exact type match selects a single dictionary. For example,
        // GetData<ExplosiveData> does not equal TileData, so it goes to the multi-dictionary
        // search below.
        if (dataType == typeof(GridData))
        {
            dictionary = GridDatas;
        }
        else if (dataType == typeof(TileData))
        {
            dictionary = TileDatas;
        }
        else if (dataType == typeof(TileDecorationData))
        {
            dictionary = TileDecorationDatas;
        }
        else if (dataType == typeof(GridDecorationData))
        {
            dictionary = GridDecorationDatas;
        }
        else if (dataType == typeof(AbstractAssetData) || dataType.IsSubclassOf(typeof(AbstractAssetData)))
        {
            // The search stops at the first dictionary that contains the key. If that entry is not
            // a T, the as-cast returns null and later dictionaries are not tried.
            dictionary = SpecialDatas;
            if (dictionary.ContainsKey(key))
            {
                return dictionary[key] as T;
            }
            dictionary = TileDatas;
            if (dictionary.ContainsKey(key))
            {
                return dictionary[key] as T;
            }
            dictionary = TileDecorationDatas;
            if (dictionary.ContainsKey(key))
            {
                return dictionary[key] as T;
            }
            dictionary = GridDatas;
            if (dictionary.ContainsKey(key))
            {
                return dictionary[key] as T;
            }
            dictionary = GridDecorationDatas;
            if (dictionary.ContainsKey(key))
            {
                return dictionary[key] as T;
            }
        }

        // This check serves the exact-type branches. After the search branch, dictionary is
        // GridDecorationDatas, which has already been checked.
        if (dictionary != null && dictionary.ContainsKey(key))
        {
            return dictionary[key] as T;
        }

        return null;
    }
}
