/*
 * Shows a player's avatar texture when one is given and falls back to a placeholder image
 * otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerPhotoLayoutElementViewController : PrefabBasedMono
{
    public Image placeholderImage;
    public RawImage avatarImage;

    #region Reset

    public override void Reset()
    {
    }

    #endregion


    public void PopulateData(Texture texture)
    {
        // A null texture hides the avatar and shows the placeholder, so only one of the two is
        // ever active after a call.
        if (texture == null)
        {
            placeholderImage.gameObject.SetActive(true);
            avatarImage.gameObject.SetActive(false);
        }
        else
        {
            placeholderImage.gameObject.SetActive(false);
            avatarImage.gameObject.SetActive(true);
            avatarImage.texture = texture;
        }
    }
}
