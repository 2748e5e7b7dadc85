/*
 * A bomb that counts down once per turn. SetTileEntityData loads countDown from the entity data
 * and draws it. Each end-turn signal received while enabled lowers the count and redraws it. The
 * first bomb to reach zero is stored in the static loserBomb and sets forceLose. Init clears
 * loserBomb; if it is not called, a bomb left over from an earlier board blocks any new bomb from
 * triggering the loss.
 */
using Fentaza.Dreamscapes;
using UnityEngine;
using TMPro;
using Zenject;

public class ColoredBombTile : ColoredBaseTile
{
    [Inject]
    private EndTurnSignal _endTurnSignal;
    [Inject]
    private BookKeepingMatchThreeData bookKeepingMatchThreeData;

    private int countDown;

    /// <summary>
    /// Shared by all instances, so only the first bomb to hit zero sets forceLose.
    /// </summary>
    private static ColoredBombTile loserBomb;

    public ColoredBombTileEntityData ColoredBombEntityData
    {
        get
        {
            // The cast throws InvalidCastException if the entity data is of another type.
            if (this.entityBehaviourData != null)
                return (ColoredBombTileEntityData)entityBehaviourData;
            return null;
        }
    }

    public static void Init () {
        loserBomb = null;
    }

    /// <summary>
    /// The subscription follows the enabled state, so a disabled tile does not count down.
    /// </summary>
    void OnEnable() {
        _endTurnSignal.Listen (OnEndTurn);
    }

    void OnDisable() {
        _endTurnSignal.Unlisten (OnEndTurn);
    }

    public NumberRenderer countdownNumberRenderer;

    void RefreshTextCountdown () {
        this.countdownNumberRenderer.RenderNumber (countDown);
    }

    void OnEndTurn() {
        // Once countDown is zero it stays there, so the lose check runs at most once per bomb.
        // Example: a count of 2 reaches 0 after two turns and sets forceLose, unless another bomb
        // already did.
        if (countDown > 0) {
            countDown--;
            RefreshTextCountdown ();

            if (countDown == 0 && loserBomb == null) {
                loserBomb = this;
                bookKeepingMatchThreeData.forceLose = true;
            }
        }
    }

    public override void SetTileEntityData (EntityBehaviourData enData, bool spriteOnly = false)
    {
        base.SetTileEntityData (enData, spriteOnly);
        countDown = ColoredBombEntityData.countDown;
        RefreshTextCountdown ();
    }

    protected override void ReadjustDecorationsSortingIndex()
    {
        base.ReadjustDecorationsSortingIndex ();
        // The number is drawn one order above the sprite, or above the frame animator when frames
        // are used.
        int sortingIndex = GetSpriteRendererSortingIndex () + 1;

        if (IsUseFrame ()) {
            sortingIndex = tileFrameAnimator.GetSortingIndex () + 1;
        }

        this.countdownNumberRenderer.SetSortingOrder (sortingIndex);
    }
}
