/*
 * Shows a row of life flags for a confirm-to-keep-playing window and passes its two button clicks
 * on as plain C# events. SetLife rebuilds the row from scratch, one prefab instance per point of
 * maximum life, and keeps only the lit flags so AnimateLastFlag can animate the highest remaining
 * life. Button listeners are added in Start and removed in OnDestroy. The flag list is created
 * either in Awake or in SetLife, whichever runs first, so either order works.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class CanvasGUIConfirmPlayOnEventView : PrefabBasedMono
{
    public event Action onCloseButtonClickedEvent;
    public event Action onKeepPlayingButtonClickedEvent;

    public Button buttonClose;
    public Button buttonKeepPlaying;

    public Transform layoutElementContainer;

    public GameObject flagLayoutElementPrefab;

    /// <summary>
    /// Holds only the lit flags, in creation order, so the last entry is the highest life still
    /// held.
    /// </summary>
    private List<LifeBarLayoutElementViewController> lifebars;

    public override void Reset()
    {
        
    }

    private void Awake()
    {
        if (lifebars == null)
        {
            lifebars = new List<LifeBarLayoutElementViewController>();
        }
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

    /// <summary>
    /// Nothing is raised when no handler is attached.
    /// </summary>
    private void HandleOnCloseButtonClicked()
    {
        if (onCloseButtonClickedEvent != null)
        {
            onCloseButtonClickedEvent();
        }
    }

    private void HandleOnKeepPlayingButtonClicked()
    {
        if (onKeepPlayingButtonClickedEvent != null)
        {
            onKeepPlayingButtonClickedEvent();
        }
    }

    public void SetLife(int life, int maxLife)
    {
        if (lifebars == null)
        {
            lifebars = new List<LifeBarLayoutElementViewController>();
        }
        else
        {
            // The stored flags are cleared before the rebuild, so the list never mixes flags from
            // an earlier call.
            lifebars.Clear();
        }

        layoutElementContainer.DestroyChildren(false);

        for (int i = 0; i < maxLife; i++)
        {
            LifeBarLayoutElementViewController viewController = Instantiate(flagLayoutElementPrefab).GetComponent<LifeBarLayoutElementViewController>();

            // Example: life 2 and maxLife 5 give lit flags at i = 0 and 1 and three unlit ones,
            // and only the two lit ones are stored.
            bool lifeActive = i < life;

            viewController.SetLifeActive(lifeActive);
            // Passing false keeps the prefab's local layout values instead of preserving its world
            // position.
            viewController.transform.SetParent(layoutElementContainer, false);

            if (lifeActive)
            {
                lifebars.Add(viewController);                
            }
        }
    }

    public void AnimateLastFlag()
    {
        // With zero life the list is empty and nothing animates.
        if (lifebars.Count > 0)
        {
            lifebars[lifebars.Count - 1].Animate(true);
        }
    }
}
