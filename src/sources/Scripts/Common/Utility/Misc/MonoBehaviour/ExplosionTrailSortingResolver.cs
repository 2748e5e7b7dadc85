/*
 * Applies an inspector-chosen sorting layer name and order to the sibling TrailRenderer at Start,
 * so the trail draws in that layer (by default "Explosion", order 0).
 */
using UnityEngine;

[RequireComponent(typeof(TrailRenderer))]
public class ExplosionTrailSortingResolver : MonoBehaviour
{
    private TrailRenderer _trailRenderer;
    
    public string sortingLayerName = "Explosion";
    public int sortingIndex = 0;

    private void Awake()
    {
        _trailRenderer = GetComponent<TrailRenderer>();
    }

    void Start()
    {
        // Awake only caches the renderer and the values are written here, so edits to the public
        // fields made after Awake but before Start still take effect.
        _trailRenderer.sortingLayerName = sortingLayerName;
        _trailRenderer.sortingOrder = sortingIndex;
    }
}
