/*
 * Shows one tile sprite: Start applies expectedTileData's sprite when set, SetSortingOrder changes
 * its draw order and Despawn destroys the GameObject. Awake caches the renderer first, so it is
 * ready before Start.
 */
using UnityEngine;
using Zenject;

public class SingleColorTile : MonoBehaviour {
    private SpriteRenderer _spriteRenderer;
    public NeighbourDirection expectedMatchDirection;

    public TileData expectedTileData;

    private void Awake() {
        _spriteRenderer = GetComponent<SpriteRenderer>();
    }

    void Start() {
        if (expectedTileData != null) {
            _spriteRenderer.sprite = expectedTileData.Sprite;
        }
    }

    public void Despawn() {
        GameObject.Destroy(this.gameObject);
    }

    public void SetSortingOrder(int index) {
        _spriteRenderer.sortingOrder = index;
    }
    
}
