// A kind of board cell (grid): its sprites, sorting, border and whether tiles on it can be touched or moved.
using UnityEngine;

[CreateAssetMenu(menuName = "Match 3/Grid Data", fileName = "Grid Data", order = 2)]
public class GridData : SpritedAssetData
{
    public Sprite[] alternateSprites;
    public int sortingIndex;
    public bool interactable = true;
    public bool moveable = true;
    public bool isBordered = true;
    public BorderData borderData;

    // A checkered board alternates the sprites by (column + row).
    public Sprite GetSprite(int index)
    {
        if (alternateSprites == null || alternateSprites.Length == 0)
            return dataSprite;
        return alternateSprites[Mathf.Abs(index) % alternateSprites.Length];
    }
}
