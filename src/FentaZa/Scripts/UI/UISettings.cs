/*
 * Defines the asset used for UI prefab generation. For each scene it holds named groups of window
 * prefabs, and each window has start-up flags for itself and its canvas plus an order in layer.
 * WindowGroupStruct.Sort arranges a group's windows by that order, and the ToString overrides
 * supply readable labels.
 */
using UnityEngine;
using AdvancedInspector;
using System.Collections.Generic;
using System.Linq;

namespace Fentaza.Dreamscapes.UI
{
    [System.Serializable, CreateAssetMenu(fileName = "UISettings", menuName = "UI/UISettings")]
    public class UISettings : ScriptableObject, IDataChanged
    {
        [Header("UI Prefab Generation")]
        public List<SceneWindowGroupStruct> sceneWindowGroupStruct;

        public event GenericEventHandler OnDataChanged;

        public void DataChanged()
        {
        }

        [Inspect()]
        public void SortChildren()
        {
        }
    }

    [System.Serializable]
    public class SceneWindowGroupStruct
    {
        public string sceneName;
        public List<WindowGroupStruct> windowGroupList;

        public SceneWindowGroupStruct()
        {
        }

        public SceneWindowGroupStruct(string sceneName, List<WindowGroupStruct> windowGroupList)
        {
            this.sceneName = sceneName;
            this.windowGroupList = windowGroupList;
        }

        public override string ToString()
        {
            return sceneName;
        }
    }

    [System.Serializable]
    public class WindowGroupStruct
    {
        public string name;
        public GameObject windowGroupPrefab;
        public List<WindowStruct> windowList;

        public WindowGroupStruct()
        {
        }

        public WindowGroupStruct(string name, GameObject windowGroupPrefab, List<WindowStruct> windowList)
        {
            this.name = name;
            this.windowGroupPrefab = windowGroupPrefab;
            this.windowList = windowList;
        }

        public void Sort()
        {
            // OrderBy is a stable sort, so windows with equal orderInLayer keep their current
            // order, and the result is assigned back as a new list. For example, orders 2, 0, 2
            // become 0, 2, 2.
            windowList = windowList.OrderBy(x => x.orderInLayer).ToList();
        }

        public override string ToString()
        {
            return name;
        }
    }

    [System.Serializable]
    public class WindowStruct
    {
        public GameObject windowPrefab;
        public bool isEnabledOnInit;
        public bool isCanvasEnabledOnInit;
        /// <summary>
        /// Sort key for WindowGroupStruct.Sort, where lower values come first.
        /// </summary>
        public int orderInLayer;

        public WindowStruct()
        {
        }

        public WindowStruct(GameObject windowPrefab, bool isEnabledOnInit, bool isCanvasEnabledOnInit, int orderInLayer)
        {
            this.windowPrefab = windowPrefab;
            this.isEnabledOnInit = isEnabledOnInit;
            this.isCanvasEnabledOnInit = isCanvasEnabledOnInit;
            this.orderInLayer = orderInLayer;
        }

        public override string ToString()
        {
            // Unity's == on objects also treats a destroyed or missing prefab as null, which gives
            // an empty label.
            if (windowPrefab == null)
            {
                return string.Empty;
            }

            // A prefab named Shop with order 3 gives "Shop [3]".
            return windowPrefab.name + " [" + orderInLayer + "]";
        }
    }
}
