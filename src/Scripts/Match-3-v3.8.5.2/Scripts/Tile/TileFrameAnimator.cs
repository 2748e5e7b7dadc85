/*
 * Drives a tile's Animator through triggers and bools, and its SpriteRenderer's visibility and
 * sorting order. After a match it waits matchDuration seconds before telling the parent Tile to
 * disappear. Every animator call is skipped when no controller is assigned, so a tile without
 * animation still works. The Tile is found in Awake and looked up again at match time if it was
 * missing.
 */
using System.Collections;
using UnityEngine;

/// <summary>Plays a tile's frame animations (idle, select, drop, match) and removes the tile when its match animation ends.</summary>
public class TileFrameAnimator : MonoBehaviour
{
    /// <summary>
    /// Hashed once, so SetSelected does not hash the parameter name on each call.
    /// </summary>
    private static readonly int SelectedHash = Animator.StringToHash("Selected");

    public Animator animator;
    public SpriteRenderer spriteRenderer;
    /// <summary>
    /// Seconds waited after the Match trigger before the tile is removed.
    /// </summary>
    public float matchDuration = 0.25f;

    private Tile tile;

    private void Awake()
    {
        if (animator == null)
        {
            animator = GetComponent<Animator>();
        }
        if (spriteRenderer == null)
        {
            spriteRenderer = GetComponent<SpriteRenderer>();
        }
        // GetComponentInParent also checks this object itself, so the animator may sit on the tile
        // or on any of its children.
        tile = GetComponentInParent<Tile>();
    }

    public void SetRuntimeAnimator(RuntimeAnimatorController controller)
    {
        if (animator != null)
        {
            animator.runtimeAnimatorController = controller;
        }
    }

    public void SetRenderer(bool enabled)
    {
        if (spriteRenderer != null)
        {
            spriteRenderer.enabled = enabled;
        }
    }

    public int GetSortingIndex()
    {
        return spriteRenderer != null ? spriteRenderer.sortingOrder : 0;
    }

    public void SetSortingIndex(int index)
    {
        if (spriteRenderer != null)
        {
            spriteRenderer.sortingOrder = index;
        }
    }

    public void SetSelected(bool selected)
    {
        if (animator != null && animator.runtimeAnimatorController != null)
        {
            animator.SetBool(SelectedHash, selected);
        }
    }

    public void Drop()
    {
        Trigger("Drop");
    }

    public void StopBounceDrop()
    {
        Trigger("Idle");
    }

    public void Idle2()
    {
        Trigger("Idle2");
    }

    public void SetMatchIdleAnimation(bool enabled)
    {
        if (animator != null && animator.runtimeAnimatorController != null)
        {
            animator.SetBool("MatchIdle", enabled);
        }
    }

    /// <summary>Plays the match animation, then takes the tile off the board.</summary>
    public void Match(bool disappear, bool fromDespawned)
    {
        Trigger("Match");
        if (tile == null)
        {
            tile = GetComponentInParent<Tile>();
        }
        if (tile != null)
        {
            // A coroutine cannot run on an inactive object, so in that case the tile is removed at
            // once, without the wait.
            if (isActiveAndEnabled)
            {
                StartCoroutine(FinishMatch(disappear, fromDespawned));
            }
            else
            {
                tile.RealDisappear(disappear, fromDespawned);
            }
        }
    }

    private IEnumerator FinishMatch(bool disappear, bool fromDespawned)
    {
        yield return new WaitForSeconds(matchDuration);
        tile.RealDisappear(disappear, fromDespawned);
    }

    private void Trigger(string trigger)
    {
        if (animator != null && animator.runtimeAnimatorController != null)
        {
            animator.SetTrigger(trigger);
        }
    }
}
