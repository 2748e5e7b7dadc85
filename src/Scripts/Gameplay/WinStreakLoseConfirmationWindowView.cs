/*
 * Popup view that wires its close and keep-playing buttons in Start and unwires them in OnDestroy,
 * re-raising each click as a C# event. It shows one reward tier through an embedded layout
 * element.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Fentaza.Dreamscapes;

public class WinStreakLoseConfirmationWindowView : PrefabBasedMono
{
  public Button buttonClose;
  public Button buttonKeepPlaying;

  public WinStreakLayoutElementViewController winStreakLayoutElementViewController;

  public event Action onCloseButtonClickedEvent;
  public event Action onKeepPlayingButtonClickedEvent;

  public override void Reset()
  {
  }

  private void Start()
  {
    buttonClose.onClick.AddListener(HandleOnCloseButtonClicked);
    buttonKeepPlaying.onClick.AddListener(HandleOnKeepPlayingButtonClicked);
  }

  private void OnDestroy()
  {
    buttonClose.onClick.RemoveListener(HandleOnCloseButtonClicked);
    buttonKeepPlaying.onClick.RemoveListener(HandleOnKeepPlayingButtonClicked);
  }

  void HandleOnCloseButtonClicked()
  {
    // With no subscriber, a click does nothing.
    if (onCloseButtonClickedEvent != null)
    {
      onCloseButtonClickedEvent();
    }
  }

  void HandleOnKeepPlayingButtonClicked()
  {
    if (onKeepPlayingButtonClickedEvent != null)
    {
      onKeepPlayingButtonClickedEvent();
    }
  }

  public void SetRewardData(WinStreakRewardData data)
  {
    // Passing true for both achieved and active shows the flower without the complete marker,
    // lists the tier's rewards and calls AnimateOnActive.
    winStreakLayoutElementViewController.SetData(data, true, true);
  }

}
