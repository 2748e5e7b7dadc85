/*
 * Booster that spawns a stripe-radius explosion from a pool when it smashes. Use places the object
 * on a tile, triggers the animation and records the tile. OnSmash plays the sound, spawns and
 * reinitialises the radius object, explodes it on the smashed tile's grid with no explosion data,
 * and reports false through OnAnimationSmash.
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

public class ShovelStripe : MonoBehaviour, IInGameBooster
{
    Animator _animator;

    AudioSource _audioSource;

    public GameObject ShovelStripeRadius;

    [Inject(Id = "DynamicPoolExplosion")]
    DynamicPoolManager dynamicPoolManager;

    /// <summary>
    /// The components are fetched in Start, so Use and OnSmash rely on Start having run.
    /// </summary>
    void Start()
    {
        _animator = GetComponent<Animator>();
        _audioSource = GetComponent<AudioSource>();
    }

    public System.Action<bool> OnAnimationSmash { get; set; }

    public Tile SmashedTile { get; private set; }

    public BoosterType Type { get { return BoosterType.SHOVEL_STRIPE; } }

    public void Use(Tile tile)
    {
        transform.position = tile.transform.position;
        _animator.SetTrigger("Smash");
        this.SmashedTile = tile;
    }

    public void OnSmash()
    {
        bool animateAfterSmash = false;

        _audioSource.Play();
        ShovelStripeRadius exp = dynamicPoolManager.SpawnObject(this.ShovelStripeRadius, transform.position).GetComponent<ShovelStripeRadius>();
        exp.ReInit();
        exp.Explode(null, SmashedTile.grid, null);

        if (OnAnimationSmash != null)
        {
            OnAnimationSmash(animateAfterSmash);
        }
    }
}
