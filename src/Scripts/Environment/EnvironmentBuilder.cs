using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using AdvancedInspector;
using Vellaro.Extensions;
using Newtonsoft.Json;
using Fentaza.Dreamscapes.Environment;
using UltimateIsometricToolkit.physics;
using UnityEngine;

public class EnvironmentBuilder : MonoBehaviour
{
    [HideInInspector]
    public TilemapData TilemapData;

    private const string MapDataGroup = "MapData";
    private const string MapViewGroup = "MapView";

    [SerializeField] [Group(MapDataGroup)]
    private TextAsset tilemapAsset;

    [SerializeField] [ReadOnly] [Group(MapDataGroup)] [Tooltip("Path in Resources")]
    private string mapAssetPath;

    [SerializeField] [DontAllowSceneObject] [Group(MapViewGroup)]
    private GameObject isoGameObject;

    [SerializeField] [Group(MapViewGroup)] private Transform environmentViewContainer;

    [SerializeField] private Transform environmentObjectsContainer;

    [SerializeField] [ReadOnly] [Group(MapDataGroup)]
    private IntSpriteDictionary spriteDict = new IntSpriteDictionary();

    public event GenericEventHandler OnDataChanged;

    #region Map Data Modification

    public void DataChanged()
    {
    }

    [Inspect] [Group(MapDataGroup)]
    public void LoadMapData()
    {
        var stopwatch = new Stopwatch();
        stopwatch.Start();

        this.TilemapData = JsonConvert.DeserializeObject<TilemapData>(this.tilemapAsset.text);
        this.mapAssetPath = this.GetTextAssetPath(this.tilemapAsset);

        var tilesetsDataTilesetDataDict = new Dictionary<TilesetsData, TilesetData>();
        var spriteDict2 = this.spriteDict;
        spriteDict2.Clear();

        foreach (var tilesetsData in this.TilemapData.TilesetsData)
        {
            this.StoreTilesetData(tilesetsDataTilesetDataDict, tilesetsData);
        }

        foreach (var tilesetsData in tilesetsDataTilesetDataDict.Keys)
        {
            var tilesetData = tilesetsDataTilesetDataDict[tilesetsData];
            var imageDict = tilesetData.TileImageDatas;

            var tilesetSourcePath = Path.Combine(this.mapAssetPath, tilesetsData.Source);

            foreach (var id in imageDict.Keys)
            {
                var imagePath = tilesetData.TileImageDatas[id].ImagePath;
                imagePath = Path.Combine(Path.GetDirectoryName(tilesetSourcePath), imagePath);
                imagePath = this.GetPathWithoutExtension(imagePath);

                var sprite = Resources.Load<Sprite>(imagePath);

                if (sprite == null)
                {
                    continue;
                }

                var globalId = tilesetsData.FirstGid + id;

                if (spriteDict2.ContainsKey(globalId))
                {
                    spriteDict2[globalId] = sprite;
                }
                else
                {
                    spriteDict2.Add(globalId, sprite);
                }
            }
        }

        stopwatch.Stop();

        UnityEngine.Debug.Log($"Load time: {(int) stopwatch.Elapsed.TotalSeconds} seconds.");
        this.Refresh();
    }

    #endregion

    [Serializable]
    public class IntSpriteDictionary : UDictionary<int, Sprite>
    {
    }

    [Serializable]
    public class TilesetsDataTilesetDataDictionary : UDictionary<TilesetsData, TilesetData>
    {
    }

    #region Map View Modification

    [Inspect] [Group(MapViewGroup)]
    public void BuildMap()
    {
        if (Application.isPlaying)
        {
            this.environmentViewContainer.DestroyChildren(false);
        }
        else
        {
            this.environmentViewContainer.DestroyChildrenImmediate();
        }

        var length = this.TilemapData.TilemapLayers.Length;

        for (var index = 0; index < length; index++)
        {
            this.BuildMapLayer(index);
        }
    }
    
    private void BuildMapLayer(int layerIndex)
    {
        var layer = this.TilemapData.TilemapLayers[layerIndex];

        switch (layer.LayerType)
        {
            case TilemapLayer.TilemapLayerType.View:
                this.BuildMapView(layer, layerIndex);
                break;
            
            case TilemapLayer.TilemapLayerType.Objects:
                this.BuildMapObjects(layer);
                break;
        }
    }

    private void BuildMapView(TilemapLayer layer, int layerIndex)
    {
        if (!layer.Visible)
        {
            return;
        }
        
        var gidDatas2D = layer.GidDatas2D;
        var layerContainer = new GameObject(layer.Name);
        layerContainer.transform.parent = this.environmentViewContainer;

        for (var x = 0; x < gidDatas2D.GetLength(0); x++)
        {
            for (var y = 0; y < gidDatas2D.GetLength(1); y++)
            {
                var gid = gidDatas2D[x, y];

                if (gid == 0)
                {
                    continue;
                }

                var sprite = this.spriteDict[gid];

                var tileGameObject = UnityEngine.Object.Instantiate(this.isoGameObject);
                tileGameObject.name = $"{sprite.name}({x},{y})";
                tileGameObject.transform.SetParent(layerContainer.transform);

                var isoTransform = tileGameObject.AddComponent<Assets.UltimateIsometricToolkit.Scripts.Core.IsoTransform>();

                var scale = this.TilemapData.TileHeight / 64f * 0.9f;

                isoTransform.Position = new Vector3(-(x + layer.X) * scale, 0, -(y + layer.Y) * scale);

                var spriteRenderer = tileGameObject.GetComponentInChildren<SpriteRenderer>();
                spriteRenderer.sprite = sprite;
                spriteRenderer.sortingOrder = layerIndex;

                var pixelPerUnit = sprite.pixelsPerUnit;
                var pivot = Assets.UltimateIsometricToolkit.Scripts.Utils.Isometric.UnityToIsoSpace(new Vector3(sprite.texture.width * 0.5f / pixelPerUnit, sprite.texture.height * 0.5f / pixelPerUnit, 0));
                isoTransform.Translate(pivot);

                if (layerIndex == this.TilemapData.TilemapLayers.Length - 1)
                {
                    tileGameObject.AddComponent<BoxCollider>();

                    tileGameObject.AddComponent<InteractablePicker>();
                }
            }
        }
    }

    private void BuildMapObjects(TilemapLayer layer)
    {
        var layerContainer = new GameObject(layer.Name);
        layerContainer.transform.parent = this.environmentObjectsContainer;
    }
    #endregion

    [Inspect]
    public void Test()
    {
    }

    private void StoreTilesetData(
        Dictionary<TilesetsData, TilesetData> tilesetDataDict,
        TilesetsData tilesetsData)
    {
        var source = Path.Combine(this.mapAssetPath, tilesetsData.Source);
        source = this.GetPathWithoutExtension(source);
        var tilesetJsonData = Resources.Load<TextAsset>(source);
        var tilesetData = JsonConvert.DeserializeObject<TilesetData>(tilesetJsonData.text);
        tilesetDataDict.Add(tilesetsData, tilesetData);
    }

    private void Refresh()
    {
        if (this.OnDataChanged != null)
        {
            this.OnDataChanged();
        }
    }

    private string GetTextAssetPath(TextAsset textAsset)
    {
        var path = string.Empty;
#if UNITY_EDITOR
        path = UnityEditor.AssetDatabase.GetAssetPath(textAsset);
#endif
        path = Path.GetDirectoryName(path);

        if (path == null)
        {
            return "Error";
        }

        var resourcesPath = "Assets/Resources/";
        path = path.Substring(resourcesPath.Length);

        return path;
    }

    private string GetPathWithoutExtension(string path)
    {
        return Path.Combine(Path.GetDirectoryName(path), Path.GetFileNameWithoutExtension(path));
    }

    private JsonSerializerSettings GetSerializerSettings()
    {
        return new JsonSerializerSettings()
        {
            TypeNameHandling = TypeNameHandling.Auto
        };
    }
}
