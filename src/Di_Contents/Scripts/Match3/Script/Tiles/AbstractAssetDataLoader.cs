/*
 * Loads tile-related assets directly from Resources by name. It tries a fixed sequence of data
 * folders and returns the first asset found. The key is appended to each folder path, so it must
 * match the asset's file name under Resources, not its dataName. The result is null when no folder
 * holds an asset of type T with that name.
 */
using System;
using UnityEngine;

public class AbstractAssetDataLoader : MonoBehaviour {

    private const string PATH_GRID_DATA = "ScriptableObject/Grid Data/";
    private const string PATH_TILE_DATA = "ScriptableObject/Tile Data/";
    private const string PATH_COLORED_TILE_DATA = "ScriptableObject/Tile Data/!Colored Tile/";
    private const string PATH_EXPLOSIVE_DATA = "ScriptableObject/Explosive Data/";
    private const string PATH_TILE_DECORATION_DATA = "ScriptableObject/Tile Decoration/";
    private const string PATH_GRID_DECORATION_DATA = "ScriptableObject/Grid Decoration Data/";
    private const string PATH_SPECIAL_DATA = "ScriptableObject/Special Data/";

    public static T GetData<T>(string key) where T : AbstractAssetData, ITileData
    {
        Type dataType = typeof(T);
        string path = string.Empty;
        bool isShortPath = false;

        T data = null;
        // T is constrained to AbstractAssetData, so this test passes for every T the method
        // accepts.
        if (dataType == typeof(AbstractAssetData) || dataType.IsSubclassOf(typeof(AbstractAssetData)))
        {
            // The folder order decides duplicates. For example, if key "X" exists in both Grid
            // Data and Tile Data, the Grid Data asset is returned. Resources.Load<T> returns null
            // for an asset of another type, so the search moves on to the next folder.
            data = GetDataObject<T>(PATH_SPECIAL_DATA, key);
            if (data == null)
            {
                data = GetDataObject<T>(PATH_GRID_DATA, key);
            }
            if (data == null)
            {
                data = GetDataObject<T>(PATH_TILE_DATA, key);
            }
            if (data == null)
            {
                data = GetDataObject<T>(PATH_COLORED_TILE_DATA, key);
            }
            if (data == null)
            {
                data = GetDataObject<T>(PATH_EXPLOSIVE_DATA, key);
            }
            if (data == null)
            {
                data = GetDataObject<T>(PATH_TILE_DECORATION_DATA, key);
            }
            if (data == null)
            {
                data = GetDataObject<T>(PATH_GRID_DECORATION_DATA, key);
            }
            if (data == null)
            {
                data = GetDataObject<T>(PATH_SPECIAL_DATA, key);
            }
        }

        return data;
    }

    /** @deprecated  */
    private static T GetAssetData<T>(string key) where T : AbstractAssetData, ITileData
    {
        Type dataType = typeof(T);
        string path = string.Empty;
        T data = null;

        if (dataType == typeof(GridData))
        {
            path = PATH_GRID_DATA;
        }
        if (dataType == typeof(TileData))
        {
            path = PATH_TILE_DATA;
            data = GetDataObject<T>(path, key);
            if(data == null)
            {
                path = PATH_COLORED_TILE_DATA;
                data = GetDataObject<T>(path, key);
                if(data == null)
                {
                    path = PATH_EXPLOSIVE_DATA;
                    data = GetDataObject<T>(path, key);
                }
            }
            return data;
        }
        if (dataType == typeof(TileDecorationData))
        {
            path = PATH_TILE_DECORATION_DATA;
        }
        if (dataType == typeof(GridDecorationData))
        {
            path = PATH_GRID_DECORATION_DATA;
        }

        data = GetDataObject<T>(path, key);
        return data;
    }

    private static T GetDataObject<T>(string path, string key) where T : AbstractAssetData , ITileData
    {
        // Each folder constant ends with a slash, so key is only the asset name, without
        // extension.
        return Resources.Load<T>(path + key);
    }
}
