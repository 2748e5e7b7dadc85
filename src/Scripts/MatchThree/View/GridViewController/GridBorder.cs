/*
 * Draws the frame sprites around a grid tile: outer borders, outer corner edges, inner borders and
 * inner corners. Reset wires the sixteen renderers by child path, SetBorder copies sprites from
 * BorderData, and the Assign methods show or hide renderers from neighbour flags. Awake caches the
 * GridTile, which AssignBorder and AssignEdge query. Both AssignBorder (for "none" tiles) and
 * AssignInnerEdge set the inner corners, so whichever runs last decides them.
 */
using Holoville.HOTween;
using Fentaza.Dreamscapes;
using UnityEngine;

public class GridBorder : MonoBehaviour
{
    [Header("Borders")]
    public SpriteRenderer topBorder;
    public SpriteRenderer bottomBorder;
    public SpriteRenderer leftBorder;
    public SpriteRenderer rightBorder;

    [Header("Edges")]
    public SpriteRenderer topLeftEdge;
    public SpriteRenderer topRightEdge;
    public SpriteRenderer bottomLeftEdge;
    public SpriteRenderer bottomRightEdge;

    [Header("Borders")]
    public SpriteRenderer topInnerBorder;
    public SpriteRenderer bottomInnerBorder;
    public SpriteRenderer leftInnerBorder;
    public SpriteRenderer rightInnerBorder;

    [Header("Inner Edges")]
    public SpriteRenderer topLeftInnerEdge;
    public SpriteRenderer topRightInnerEdge;
    public SpriteRenderer bottomLeftInnerEdge;
    public SpriteRenderer bottomRightInnerEdge;

    GridTile _gridTile;

    /// <summary>
    /// Expects children named exactly "Borders/top", "Edges/top left", "Inner Borders/..." and so
    /// on. Transform.Find returns null for a missing path, so GetComponent would then throw.
    /// </summary>
    void Reset()
    {
        topBorder = transform.Find("Borders/top").GetComponent<SpriteRenderer>();
        bottomBorder = transform.Find("Borders/bottom").GetComponent<SpriteRenderer>();
        leftBorder = transform.Find("Borders/left").GetComponent<SpriteRenderer>();
        rightBorder = transform.Find("Borders/right").GetComponent<SpriteRenderer>();

        topLeftEdge = transform.Find("Edges/top left").GetComponent<SpriteRenderer>();
        topRightEdge = transform.Find("Edges/top right").GetComponent<SpriteRenderer>();
        bottomLeftEdge = transform.Find("Edges/bottom left").GetComponent<SpriteRenderer>();
        bottomRightEdge = transform.Find("Edges/bottom right").GetComponent<SpriteRenderer>();

        topInnerBorder = transform.Find("Inner Borders/top").GetComponent<SpriteRenderer>();
        bottomInnerBorder = transform.Find("Inner Borders/bottom").GetComponent<SpriteRenderer>();
        leftInnerBorder = transform.Find("Inner Borders/left").GetComponent<SpriteRenderer>();
        rightInnerBorder = transform.Find("Inner Borders/right").GetComponent<SpriteRenderer>();

        topLeftInnerEdge = transform.Find("Inner Edges/top left").GetComponent<SpriteRenderer>();
        topRightInnerEdge = transform.Find("Inner Edges/top right").GetComponent<SpriteRenderer>();
        bottomLeftInnerEdge = transform.Find("Inner Edges/bottom left").GetComponent<SpriteRenderer>();
        bottomRightInnerEdge = transform.Find("Inner Edges/bottom right").GetComponent<SpriteRenderer>();
    }

    void Awake()
    {
        _gridTile = GetComponent<GridTile>();
    }



    /// <summary>
    /// Copies each of the sixteen sprites to its renderer; visibility is left to the Assign
    /// methods.
    /// </summary>
    public void SetBorder(BorderData bd)
    {
        topBorder.sprite = bd.topBorder;
        bottomBorder.sprite = bd.bottomBorder;
        leftBorder.sprite = bd.leftBorder;
        rightBorder.sprite = bd.rightBorder;

        topLeftEdge.sprite = bd.topLeftBorder;
        topRightEdge.sprite = bd.topRightBorder;
        bottomLeftEdge.sprite = bd.bottomLeftBorder;
        bottomRightEdge.sprite = bd.bottomRightBorder;

        topInnerBorder.sprite = bd.topInnerBorder;
        bottomInnerBorder.sprite = bd.bottomInnerBorder;
        leftInnerBorder.sprite = bd.LeftInnerBorder;
        rightInnerBorder.sprite = bd.RightInnerBorder;

        topLeftInnerEdge.sprite = bd.topLeftInnerBorder;
        topRightInnerEdge.sprite = bd.topRightInnerBorder;
        bottomLeftInnerEdge.sprite = bd.bottomLeftInnerBorder;
        bottomRightInnerEdge.sprite = bd.bottomRightInnerBorder;
    }

    public void AssignBorder(bool top, bool bottom, bool left, bool right)
    {
        // For a "none" tile, the outer border renderers are moved back to the local origin, their
        // enabled state is left as it was, and inner corners are lit where two flagged sides meet.
        if (_gridTile.IsNone())
        {
            topBorder.transform.localPosition = Vector3.zero;
            bottomBorder.transform.localPosition = Vector3.zero;
            leftBorder.transform.localPosition = Vector3.zero;
            rightBorder.transform.localPosition = Vector3.zero;

            // Example: top and left both true turn on topLeftInnerEdge; top alone turns it off.
            topLeftInnerEdge.enabled = top && left;
            topRightInnerEdge.enabled = top && right;
            bottomLeftInnerEdge.enabled = bottom && left;
            bottomRightInnerEdge.enabled = bottom && right;
        }
        else
        {
            // For any other tile, each flag directly shows or hides its side.
            topBorder.enabled = top;
            bottomBorder.enabled = bottom;
            leftBorder.enabled = left;
            rightBorder.enabled = right;
        }
    }

    public void AssignEdge(bool topLeft, bool topRight, bool bottomLeft, bool bottomRight)
    {
        // Outer corners change only on tiles that are not "none" and whose grid data is bordered;
        // otherwise they keep their previous state.
        if (!_gridTile.IsNone() && _gridTile.gridData.isBordered)
        {
            topLeftEdge.enabled = topLeft;
            topRightEdge.enabled = topRight;
            bottomLeftEdge.enabled = bottomLeft;
            bottomRightEdge.enabled = bottomRight;
        }
    }

    public void AssignInnerBorder(bool top, bool bottom, bool left, bool right)
    {
        topInnerBorder.enabled = top;
        bottomInnerBorder.enabled = bottom;
        leftInnerBorder.enabled = left;
        rightInnerBorder.enabled = right;
    }

    public void AssignInnerEdge(bool topLeft, bool topRight, bool bottomLeft, bool bottomRight,
        bool top, bool bottom, bool left, bool right)
    {
        // An inner corner is hidden when either side next to it has an inner border. For example,
        // topLeft true with top and left false shows it, but topLeft true with top true hides it.
        topLeftInnerEdge.enabled = (top || left) ? false : topLeft;
        topRightInnerEdge.enabled = (top || right) ? false : topRight;
        bottomLeftInnerEdge.enabled = (bottom || left) ? false : bottomLeft;
        bottomRightInnerEdge.enabled = (bottom || right) ? false : bottomRight;
    }
}
