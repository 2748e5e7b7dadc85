using UnityEngine;

[CreateAssetMenu(menuName = "Match 3/Tile Data/Tile Data", fileName = "Tile Data", order = 0)]
public class TileData : SpritedAssetData
{
    public bool matchable = true;
    public bool moveable = true;
    public bool interactable = true;
    public bool destroyAble = true;
    public bool immortal = false;
    public bool destroyByAdjacent = false;
    public bool isPrecious = false;
    /// <summary>The tile is drawn by a TileFrameAnimator (frame animation) instead of a plain sprite.</summary>
    public bool useFrameAnimator = false;
    public RuntimeAnimatorController frameAnimator;
    public GameObject matchExplosionPrefab;

    public bool IsUseFrame
    {
        get { return useFrameAnimator; }
    }
}
