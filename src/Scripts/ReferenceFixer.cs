/*
 * Editor tools for moving or merging map layers between two environment maps, updating their layer
 * dictionaries and the transform hierarchy together. Each action is triggered from the inspector
 * and first checks that both maps are assigned and that the named layer exists, logging an error
 * otherwise. MoveLayer hands a whole layer over, and CopyExistingLayer merges the source layer's
 * cells into the target's layer of the same name. TempFunction merges into layers whose names are
 * fixed in its code. Cell entries are keyed by grid position, and every merged object is
 * reparented under the receiving layer's container while keeping its world position.
 */
using System.Collections.Generic;
using AdvancedInspector;
using Assets.UltimateIsometricToolkit.Scripts.Core;
using UnityEngine;
using System.Linq;
using Pathfinding;
using Fentaza.Dreamscapes.Environment;

public class EnvironmentReferenceFixer : MonoBehaviour
{
    [SerializeField] EnvironmentMap mapReference;
    [SerializeField] EnvironmentMap mapTarget;
    [SerializeField] string layerName;

    /// <summary>
    /// Decides whether a cell already present in the target layer is replaced by the source's
    /// object during merges.
    /// </summary>
    [SerializeField] [GroupAttribute("Copy Existing")]bool overwriteExistingLayer;

    [Inspect]
    [GroupAttribute("Move Layer")]
    public void MoveLayer()
    {
        if (mapReference == null)
        {
            Debug.LogError("Assign Map Reference (From) !");
            return;
        }

        if (!mapReference.MapLayersDictionary.ContainsKey(layerName))
        {
            Debug.LogError("No key found with layer name: " + layerName);
            return;
        }

        if (mapTarget == null)
        {
            Debug.LogError("Assign Map Target (To) !");
            return;
        }

        var existingLayer = mapReference.MapLayersDictionary[layerName];

        // When the target already has the layer, its entry is replaced and the reference map keeps
        // its own entry. Only when the layer is new to the target is it removed from the reference
        // map.
        if (mapTarget.MapLayersDictionary.ContainsKey(layerName))
        {
            Debug.Log($"Map target already contains key {layerName}, overwriting");
            mapTarget.MapLayersDictionary[layerName] = existingLayer;
        }
        else
        {
            Debug.Log($"No MapLayer found with key {layerName}, adding new one");
            mapTarget.MapLayersDictionary.Add(layerName, existingLayer);
            mapReference.MapLayersDictionary.Remove(layerName);
        }

        existingLayer.Container.SetParent(mapTarget.LayersContainer);
    }

    [Inspect]
    [GroupAttribute("Copy Existing")]
    public void CopyExistingLayer()
    {
        if (mapReference == null)
        {
            Debug.LogError("Assign Map Reference (From) !");
            return;
        }
        if (!mapReference.MapLayersDictionary.ContainsKey(layerName))
        {
            Debug.LogError("No key found with layer name: " + layerName);
            return;
        }
        if (mapTarget == null)
        {
            Debug.LogError("Assign Map Target (To) !");
            return;
        }
        if (!mapTarget.MapLayersDictionary.ContainsKey(layerName))
        {
            Debug.LogError("Map Target doesn't contain key: " + layerName);
            return;
        }

        var sourceLayer = mapReference.MapLayersDictionary[layerName];
        var targetLayer = mapTarget.MapLayersDictionary[layerName];

        // Keys are copied to a list before the loop, which then reads the source by each key.
        List<Int2> sourceKeysList = sourceLayer.NewIsoTransforms.Keys.ToList();

        for (int i = 0; i < sourceKeysList.Count; i++)
        {
            Int2 currentKey = sourceKeysList[i];
            IsoTransform currentTarget = sourceLayer.NewIsoTransforms[currentKey];

            // A cell present in both layers keeps the target's object unless
            // overwriteExistingLayer is set. The source object is reparented below whether or not
            // it was written into the target dictionary.
            if (targetLayer.NewIsoTransforms.ContainsKey(currentKey))
            {
                if (overwriteExistingLayer) targetLayer.NewIsoTransforms[currentKey] = currentTarget;                // to overwrite()
            }

            else
            {
                targetLayer.NewIsoTransforms.Add(currentKey, currentTarget);
            }

            currentTarget.transform.SetParent(targetLayer.Container,true);
        }
    }

    [Inspect]
    public void TempFunction()
    {
        if (mapReference == null)
        {
            Debug.LogError("Assign Map Reference (From) !");
            return;
        }
        if (!mapReference.MapLayersDictionary.ContainsKey(layerName))
        {
            Debug.LogError("No key found with layer name: " + layerName);
            return;
        }
        if (mapTarget == null)
        {
            Debug.LogError("Assign Map Target (To) !");
            return;
        }
        if (!mapTarget.MapLayersDictionary.ContainsKey(layerName))
        {
            Debug.LogError("Map Target doesn't contain key: " + layerName);
        }

        var sourceLayer = mapReference.MapLayersDictionary[layerName];

        var targetLayer = mapTarget.MapLayersDictionary["objects_castle_04"];

        var targetLayer_1 = mapTarget.MapLayersDictionary["objects"];

        List<Int2> sourceKeysList = sourceLayer.NewIsoTransforms.Keys.ToList();

        for (int i = 0; i < sourceKeysList.Count; i++)
        {
            Int2 currentKey = sourceKeysList[i];
            if(targetLayer_1.NewIsoTransforms.ContainsKey(currentKey))                  // if target_1 currentKey position exist, skip to overwrite
                continue;

            IsoTransform currentTarget = sourceLayer.NewIsoTransforms[currentKey];


            if (targetLayer.NewIsoTransforms.ContainsKey(currentKey))
            {
                if (overwriteExistingLayer) targetLayer.NewIsoTransforms[currentKey] = currentTarget;                // to overwrite()
            }

            else
            {
                targetLayer.NewIsoTransforms.Add(currentKey, currentTarget);
            }

            currentTarget.transform.SetParent(targetLayer.Container,true);
        }
    }
}
