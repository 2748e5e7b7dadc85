// Shows a whole number on the board with digit sprites, one SpriteRenderer per digit (rightmost renderer = units).
using System.Collections.Generic;
using UnityEngine;

public class NumberRenderer : MonoBehaviour
{
    public Sprite[] digitSprites = new Sprite[10];
    public List<SpriteRenderer> digitRenderers = new List<SpriteRenderer>();

    public void RenderNumber(int number)
    {
        // The sign is dropped, so -42 shows as 42.
        string digits = Mathf.Abs(number).ToString();
        int count = digitRenderers.Count;
        for (int i = 0; i < count; i++)
        {
            // i counts digit places from the units, so renderers are filled right to left. With
            // three renderers and the number 7, the last one shows 7 and the other two are
            // disabled, so there are no leading zeros. Digits beyond the renderer count are not
            // shown.
            SpriteRenderer renderer = digitRenderers[count - 1 - i];
            if (renderer == null)
                continue;
            int digitIndex = digits.Length - 1 - i;
            bool visible = digitIndex >= 0;
            renderer.enabled = visible;
            // The sprite changes only when there are exactly ten sprites, indexed by the digit
            // character minus '0'. Otherwise a visible renderer keeps its old sprite.
            if (visible && digitSprites != null && digitSprites.Length == 10)
                renderer.sprite = digitSprites[digits[digitIndex] - '0'];
        }
    }

    public void SetSortingOrder(int sortingOrder)
    {
        foreach (var renderer in digitRenderers)
        {
            if (renderer != null)
                renderer.sortingOrder = sortingOrder;
        }
    }
}
