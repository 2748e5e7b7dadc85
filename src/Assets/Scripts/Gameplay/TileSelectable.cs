/*
 * Tracks whether a tile is selected and mirrors that state into its frame animator and its
 * optional selection particle. A tile marked unselectable refuses selection and is forced to
 * unselected. The exceptions are an in-game booster that is active after the tutorial, or a caller
 * that forces the selection.
 */
using UnityEngine;
using Zenject;

public class TileSelectable : MonoBehaviour
{
    [Inject]
    private Fentaza.Dreamscapes.BookKeepingMatchThreeData bookKeepingMatchThreeData;

    private bool _selected;
    public GameObject particleSelection;
    public TileFrameAnimator tileFrameAnimator;
    private bool _isSelectable = true;

    private void OnEnable()
    {
        // Reapplies the stored state so the visuals match after the object is re-enabled.
        SetSelected(_selected);
    }

    /// <summary>
    /// Returns whether the request was accepted; a refused request still deselects. For example,
    /// SetSelected(true) on an unselectable tile with no booster active leaves it unselected and
    /// returns false.
    /// </summary>
    public bool SetSelected(bool selected, bool force = false)
    {
        bool boosterActived = bookKeepingMatchThreeData.onInGameBooster && bookKeepingMatchThreeData.tutorialEnd;
        if (_isSelectable || boosterActived || force)
        {
            _selected = selected;
            RefreshAnimationSelected();
            return true;
        }
        else
        {
            _selected = false;
            RefreshAnimationSelected();
            return false;
        }
    }

    public bool IsSelectable
    {
        get
        {
            return _isSelectable;
        }
    }

    public bool IsSelected
    {
        get
        {
            return _selected;
        }
    }

    public void SetIsSelectable(bool isSelectable)
    {
        _isSelectable = isSelectable;
        // Reapplies the current selection, so making a selected tile unselectable clears it at
        // once unless a booster is active.
        SetSelected(_selected);
    }

    public void AnimateSelected(bool selected)
    {
        if (tileFrameAnimator != null)
        {
            tileFrameAnimator.SetSelected(selected);
        }
    }

    private void RefreshAnimationSelected()
    {
        AnimateSelected(_selected);
        if (particleSelection != null)
        {
            particleSelection.SetActive(_selected);
        }
    }
}
