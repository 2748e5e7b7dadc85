/*
 * Shows a win-streak buff icon while the player's resettable win streak is above zero. It picks
 * each image's variant from the streak length through a subscription that is held only while
 * enabled.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using UniRx;
using UnityEngine;
using Zenject;

namespace Fentaza.Dreamscapes
{
  public class WinStreakBuffIcon : PrefabBasedMono
  {
    [Inject] private PlayerStateData playerStateData;

    private CompositeDisposable disposables;
    public GameObject objectContainer;

    public ImageVariantSetter[] imageVariantSetters;

    public override void Reset()
    {
    }

    private void Awake()
    {
      disposables = new CompositeDisposable();
    }

    private void OnEnable()
    {
      playerStateData.playerWinStreakResetableCount
        .Subscribe(OnWinStreakValueChanged)
        .AddTo(disposables);
    }

    private void OnDisable()
    {
      disposables.Clear();
    }

    private void OnWinStreakValueChanged(ObscuredInt winStreak)
    {
      // Variants are zero-based, so a streak of 1 selects variant 0 and 3 selects variant 2. A
      // streak of 0 hides the container and leaves the variants unchanged.
      int index = winStreak - 1;
      bool value = winStreak > 0;

      if (objectContainer != null)
      {
        objectContainer.SetActive(value);
      }

      if (value)
      {
        for (int i = 0; i < imageVariantSetters.Length; i++)
        {
          if (imageVariantSetters[i] != null)
          {
            imageVariantSetters[i].SetVariant(index);
          }
        }
      }
    }
  }
}
