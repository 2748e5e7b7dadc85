/*
 * Moves the produced tile onto the topping slot for the producer's Hp, so Hp n uses
 * toppingPositions[n-1]; at Hp 0 or below nothing moves, and the array needs at least as many
 * slots as the highest Hp.
 */
using UnityEngine;

public class PancakeCherryAdjuster : MonoBehaviour
{
    public Transform producedTile;
    public Transform[] toppingPositions;

    TileProducerEntityBehaviour _tileProducerEntityBehaviour;

    void Awake(){
        _tileProducerEntityBehaviour = this.GetComponent<TileProducerEntityBehaviour> ();
    }

    public void ReadjustPosition(){
        if (_tileProducerEntityBehaviour.Hp > 0) {
            // Reparented without keeping world position, then zeroed locally to sit exactly on the
            // slot.
            producedTile.SetParent (toppingPositions [_tileProducerEntityBehaviour.Hp - 1], false);
            producedTile.localPosition = Vector3.zero;
        }
    }
}
