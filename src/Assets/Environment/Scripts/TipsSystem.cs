/*
 * Loads the tip prefabs under the configured resources path once into a static array that all
 * instances share. Each request returns a fresh copy of a randomly picked prefab.
 */
using System;
using UnityEngine;

public class TipsSystem
{
    private readonly Settings settings;

    private static GameObject[] tipsObjects;

    public TipsSystem(Settings settings)
    {
        this.settings = settings;

        // Only the first instance loads the array. Later instances reuse it, even if their
        // TipsPath differs.
        if (tipsObjects == null)
        {
            if (Debug.isDebugBuild)
                Debug.Log("Get all available tips");

            tipsObjects = Resources.LoadAll<GameObject> (settings.TipsPath);
        }
    }

    public GameObject GetRandomTipsGO ()
    {
        int idx = UnityEngine.Random.Range (0, tipsObjects.Length);

        return GameObject.Instantiate (tipsObjects[idx]);
    }

    [Serializable]
    public class Settings
    {
        public string TipsPath;
    }
}
