/*
 * Shows the level and coin count of the cloud and local copies of player data side by side, with a
 * button to load each copy and a close button. Button clicks are forwarded as C# events for a
 * controller to handle, and the listeners are attached only while the component is enabled.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class SynchronizationWindowView : MonoBehaviour, IResetAble
{
    public event Action OnCloseButtonClicked;
    public event Action OnLoadCloudButtonClicked;
    public event Action OnLoadLocalButtonClicked;

    public Button buttonClose;
    public Text textCloudLevel;
    public Text textCloudCoin;
    public Button buttonCloudLoad;
    public Text textLocalLevel;
    public Text textLocalCoin;
    public Button buttonLocalLoad;

    private void OnEnable()
    {
        buttonClose.onClick.AddListener(HandleCloseButtonClicked);
        buttonCloudLoad.onClick.AddListener(HandleLoadCloudButtonClicked);
        buttonLocalLoad.onClick.AddListener(HandleLoadLocalButtonClicked);
    }

    private void OnDisable()
    {
        buttonClose.onClick.RemoveListener(HandleCloseButtonClicked);
        buttonCloudLoad.onClick.RemoveListener(HandleLoadCloudButtonClicked);
        buttonLocalLoad.onClick.RemoveListener(HandleLoadLocalButtonClicked);
    }

    private void HandleCloseButtonClicked()
    {
        if (OnCloseButtonClicked != null)
        {
            OnCloseButtonClicked();
        }
    }

    private void HandleLoadCloudButtonClicked()
    {
        if (OnLoadCloudButtonClicked != null)
        {
            OnLoadCloudButtonClicked();
        }
    }

    private void HandleLoadLocalButtonClicked()
    {
        if (OnLoadLocalButtonClicked != null)
        {
            OnLoadLocalButtonClicked();
        }
    }

    /// <summary>
    /// Reads playerStateData from the given data, so both the data and its playerStateData must be
    /// non-null. The numbers use default ToString formatting; for example, level 12 shows as "12".
    /// </summary>
    public void SetCloudPlayerData(Fentaza.Dreamscapes.PlayerData playerData)
    {
        textCloudLevel.text = playerData.playerStateData.level.ToString();
        textCloudCoin.text = playerData.playerStateData.coin.ToString();
    }

    /// <summary>
    /// Same as SetCloudPlayerData, but fills the local column.
    /// </summary>
    public void SetLocalPlayerData(Fentaza.Dreamscapes.PlayerData playerData)
    {
        textLocalLevel.text = playerData.playerStateData.level.ToString();
        textLocalCoin.text = playerData.playerStateData.coin.ToString();
    }

    public void Reset()
    {
    }
}
