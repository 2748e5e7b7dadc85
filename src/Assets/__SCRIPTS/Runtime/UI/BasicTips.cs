// A loading-screen tip (prefab under the tips path): its picture can be replaced; without a sprite it keeps its own.
using UnityEngine;
using UnityEngine.UI;

public class BasicTips : MonoBehaviour
{
    public Image tipsImage;

    public void SetTipsImage(Sprite sprite)
    {
        if (sprite != null && tipsImage != null)
            tipsImage.sprite = sprite;
    }
}
