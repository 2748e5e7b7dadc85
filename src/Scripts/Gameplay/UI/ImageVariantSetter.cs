// Shows one of several sprites on an Image by index; an index past the last sprite is clamped or wraps around.
using UnityEngine;
using UnityEngine.UI;

public class ImageVariantSetter : MonoBehaviour
{
    public enum VariantOverlapMode
    {
        LOOP,
        CLAMP_MAX
    }

    public Image targetImage;
    public Sprite[] variants;
    public VariantOverlapMode overlapMode = VariantOverlapMode.LOOP;

    public void SetVariant(int index)
    {
        if (variants == null || variants.Length == 0)
            return;
        if (index < 0)
            index = 0;
        if (index >= variants.Length)
            index = overlapMode == VariantOverlapMode.CLAMP_MAX ? variants.Length - 1 : index % variants.Length;

        Image image = targetImage != null ? targetImage : GetComponent<Image>();
        if (image != null)
            image.sprite = variants[index];
    }
}
