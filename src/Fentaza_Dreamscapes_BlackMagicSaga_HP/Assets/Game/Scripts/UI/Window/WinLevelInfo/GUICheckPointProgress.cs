// A checkpoint marker on a progress bar: placed at its value along the bar, shown as reached or not, with an image variant.
using UnityEngine;

public class GUICheckPointProgress : PrefabBasedMono
{
    public GameObject completeObject;
    public ImageVariantSetter variantSetter;

    protected int currValue;

    // Places the marker at progress / maxProgress along its parent (left to right).
    public virtual void SetProgress(int progress, int maxProgress)
    {
        currValue = progress;

        var rectTransform = transform as RectTransform;
        if (rectTransform != null && maxProgress > 0)
        {
            float x = Mathf.Clamp01((float)progress / maxProgress);
            rectTransform.anchorMin = new Vector2(x, rectTransform.anchorMin.y);
            rectTransform.anchorMax = new Vector2(x, rectTransform.anchorMax.y);
        }
    }

    public virtual void SetComplete(bool complete)
    {
        if (completeObject != null)
            completeObject.SetActive(complete);
    }

    public void SetVariant(int index)
    {
        if (variantSetter != null)
            variantSetter.SetVariant(index);
    }
}
