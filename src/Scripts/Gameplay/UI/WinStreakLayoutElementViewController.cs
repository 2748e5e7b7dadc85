/*
 * Shows one win-streak tier row. SetData turns the flower, complete, normal and disabled objects
 * on or off from the achieved and active flags, and picks the flower image variant from the tier's
 * streak count. It spawns one bonus element per reward when the tier is not achieved or is the
 * active one. Start sets both flower image setters to clamp at their maximum variant.
 */
using UnityEngine;
using Zenject;
using Facebook.Unity;
using DG.Tweening;
using Fentaza.Dreamscapes;

public class WinStreakLayoutElementViewController : PrefabBasedMono
{

  [Inject] DiContainer _container;

  public GameObject winStreakFlowerObject;
  public GameObject winStreakCompleteObject;
  public GameObject winStreakNormalObject;
  public GameObject winStreakDisabledObject;
  public ImageVariantSetter imageVariantFlowerInactive;
  public ImageVariantSetter imageVariantFlowerActive;

  public GameObject layoutElementPrefab;
  public Transform layoutElementContainer;

  public override void Reset()
  {
  }

  private void Start()
  {
    if (imageVariantFlowerInactive != null)
    {
      imageVariantFlowerInactive.overlapMode = ImageVariantSetter.VariantOverlapMode.CLAMP_MAX;
    }

    if (imageVariantFlowerActive != null)
    {
      imageVariantFlowerActive.overlapMode= ImageVariantSetter.VariantOverlapMode.CLAMP_MAX;
    }
  }

  public void SetData(WinStreakRewardData winStreakData, bool achieved, bool isActive)
  {
    // Null data leaves the row exactly as it was.
    if (winStreakData == null)
    {
      return;
    }

    // Old reward icons are cleared first so that repeated SetData calls don't stack them.
    layoutElementContainer.DestroyChildren();

    if (winStreakFlowerObject != null)
    {
      // Achieved and active shows the flower only. Achieved but inactive shows the flower and the
      // complete marker. Not achieved shows normal and disabled, plus the flower only when active.
      winStreakFlowerObject.SetActive(achieved ? true : isActive);
    }

    if (winStreakCompleteObject != null)
    {
      winStreakCompleteObject.SetActive(achieved && !isActive);
    }

    if (winStreakNormalObject != null)
    {
      winStreakNormalObject.SetActive(!achieved);
    }

    if (winStreakDisabledObject != null)
    {
      winStreakDisabledObject.SetActive(!achieved);
    }

    if (imageVariantFlowerInactive != null)
    {
      // A streak count of 3 selects variant 2.
      imageVariantFlowerInactive.SetVariant(winStreakData.winStreakCount - 1);
    }

    if (imageVariantFlowerActive != null)
    {
      imageVariantFlowerActive.SetVariant(winStreakData.winStreakCount - 1);
    }

    // Achieved tiers that are not active show no reward icons.
    if (!achieved || isActive)
    {
      int count = winStreakData.rewards.Count;

      if (layoutElementPrefab != null && layoutElementContainer != null)
      {
        for (int i = 0; i < count; i++)
        {
          WinStreakBonusLayoutElementViewController layoutElementView = _container.InstantiatePrefab(layoutElementPrefab, layoutElementContainer).GetComponent<WinStreakBonusLayoutElementViewController>();
          layoutElementView.SetData(winStreakData.rewards[i].rewardType, winStreakData.rewards[i].amount);
        }

        if (isActive)
        {
          AnimateOnActive();
        }
      }
    }
  }

  public void AnimateOnActive()
  {
  }
}
