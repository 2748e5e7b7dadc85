/*
 * Win-streak window view that re-raises Play and Close clicks as C# events, starts the countdown
 * timer and builds one row per reward tier from a prefab. Button listeners are added in OnEnable
 * and removed in OnDisable, so a disabled window raises no click events.
 * WinStreakWindowViewController calls ClearWinStreakUI before adding rows, because adding only
 * appends to the container.
 */
using System;
using Fentaza.Dreamscapes;
using Fentaza.Dreamscapes.UI;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class WinStreakWindowView : PrefabBasedMono
{
  [Inject] DiContainer _container;

  public UIOpenLoadout openLoadout;
  public UITimer timer;

  public Button buttonPlay = null;
  public Button buttonClose = null;

  [Header("Layout Element")]
  public GameObject winStreakLayoutElementPrefab;
  public Transform layoutElementContainer;
  
  public event Action onPlayButtonClicked;
  public event Action onCloseButtonClicked;

  public override void Reset()
  {
  }

  private void OnEnable()
  {
    buttonPlay.onClick.AddListener(HandleOnPlayButtonClicked);
    buttonClose.onClick.AddListener(HandleOnCloseButtonClicked);
  }

  private void OnDisable()
  {
    buttonPlay.onClick.RemoveListener(HandleOnPlayButtonClicked);
    buttonClose.onClick.RemoveListener(HandleOnCloseButtonClicked);
  }

  void HandleOnPlayButtonClicked()
  {
    onPlayButtonClicked.SafeInvokeCallback();
  }

  void HandleOnCloseButtonClicked()
  {
    onCloseButtonClicked.SafeInvokeCallback();
  }

  public void SetTimer(DateTime endDateTime)
  {
    timer.StartTimer(endDateTime);
  }

  public void ClearWinStreakUI()
  {
    if (layoutElementContainer != null)
    {
      layoutElementContainer.DestroyChildren();
    }
  }

  /// <summary>
  /// The row is instantiated through the DI container so its [Inject] fields are resolved. The
  /// method returns null when the prefab or container is unset, so callers may receive null.
  /// </summary>
  public WinStreakLayoutElementViewController AddWinStreakLayoutElement(WinStreakRewardData data, bool achieved, bool isActive)
  {
    if (winStreakLayoutElementPrefab != null && layoutElementContainer != null)
    {
      WinStreakLayoutElementViewController layoutElementView = _container.InstantiatePrefab(winStreakLayoutElementPrefab, layoutElementContainer).GetComponent<WinStreakLayoutElementViewController>();
      layoutElementView.SetData(data, achieved, isActive);

      return layoutElementView;
    }

    return null;
  }
}
