/*
 * Loadout buff slot that counts as active exactly when the loaded bookkeeping data reports that a
 * win streak exists.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UniRx;
using UnityEngine;
using Zenject;

namespace Fentaza.Dreamscapes
{
  public class WinStreakLoadoutBuffSlot : BuffSlot
  {
    [Inject] private BookKeepingLoadData bookKeepingLoadData;

    public override bool IsBuffActive()
    {
      return bookKeepingLoadData.IsWinStreakExists;
    }
  }
}
