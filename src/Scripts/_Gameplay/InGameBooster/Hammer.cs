/*
 * Single-tile booster. Use moves the object onto a tile, triggers the smash animation and records
 * the tile. OnSmash then despawns that tile, plays the sound and reports through OnAnimationSmash.
 */
using UnityEngine;

public class Hammer : MonoBehaviour, IInGameBooster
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

    public BoosterType Type { get { return BoosterType.SHOVEL; } }

    /// <summary>
    /// Moves and animates without recording SmashedTile, so a later OnSmash still acts on the tile
    /// from the last Use.
    /// </summary>
    public void SmashTile(Tile tile)
    {
        transform.position = tile.transform.position;
        _animator.SetTrigger("Smash");
    }

    public void OnSmash()
    {
        // Reports false for a tile that is explosive and has no decoration; any other tile reports
        // true.
        bool animateAfterSmash = true;
        if (SmashedTile.IsExplosive && !SmashedTile.HasDecoration())
        {
            animateAfterSmash = false;
        }

        SmashedTile.Despawn(null, true, false, true, NeighbourDirection.SELF, null);
        _audioSource.Play();
        if (OnAnimationSmash != null)
        {
            OnAnimationSmash(animateAfterSmash);
        }
    }
}
