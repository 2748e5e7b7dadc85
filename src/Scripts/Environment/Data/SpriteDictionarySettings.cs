/*
 * Asset mapping string keys to sprites through a serializable dictionary, stored alongside a list
 * of atlas textures.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Dreamscapes/Sprite Dictionary", fileName = "Sprite Dictionary", order = -1)]
public class SpriteDictionarySettings : ScriptableObject
{
    [System.Serializable]
    public class StringSpriteDictionary : AdvancedInspector.UDictionary<string, Sprite> { }

    [SerializeField] private List<Texture2D> atlases;
    [SerializeField] StringSpriteDictionary spritesDictionary = new StringSpriteDictionary();

    /// <summary>
    /// A missing key logs a warning and returns null instead of throwing.
    /// </summary>
    public Sprite GetSprite(string key)
    {
        if (!spritesDictionary.ContainsKey(key))
        {
            Debug.LogWarning("No sprite found in dictionary with key " + key);
            return null;
        }

        return spritesDictionary[key];
    }
}
