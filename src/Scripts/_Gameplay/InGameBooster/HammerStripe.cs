/*
 * Booster with the same flow as the hammer. Use places the object on a tile, triggers the smash
 * animation and records the tile. OnSmash despawns that tile, plays the sound and invokes
 * OnAnimationSmash. Unlike the hammer, it always passes false to the callback.
 */
using TinyCore.Unity.Easing;
using TinyCore.Unity.Tween;
using TinyCore.UnityEditor;
using Fentaza.Dreamscapes;
// using Fentaza.Dreamscapes.Asset;
using Fentaza.Dreamscapes.GlobalSignal;
using Fentaza.Dreamscapes.MatchThreeSignal;
// using Fentaza.Dreamscapes.UI.Facebook;
using UnityEngine;
using Zenject;

public class HammerStripe : MonoBehaviour, IInGameBooster
{
    Animator _animator;

    AudioSource _audioSource;

    void Awake()
    {
        _animator = GetComponent<Animator>();
        _audioSource = GetComponent<AudioSource>();
    }

    public void Use(Tile tile)
    {
        transform.position = tile.transform.position;
        _animator.SetTrigger("Smash");
        this.SmashedTile = tile;
    }

    public System.Action<bool> OnAnimationSmash { get; set; }

    public Tile SmashedTile { get; private set; }

    public BoosterType Type { get { return BoosterType.SHOVEL_STRIPE; } }

    /// <summary>
    /// Does not set SmashedTile, so OnSmash acts on the tile from the last Use.
    /// </summary>
    public void SmashTile(Tile tile)
    {
        transform.position = tile.transform.position;
        _animator.SetTrigger("Smash");
    }

    public void OnSmash()
    {
        bool animateAfterSmash = false;
        SmashedTile.Despawn(null, true, false, true, NeighbourDirection.SELF, null);
        _audioSource.Play();
        if (OnAnimationSmash != null)
        {
            OnAnimationSmash(animateAfterSmash);
        }
    }
}
