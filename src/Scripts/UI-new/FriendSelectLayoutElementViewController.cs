/*
 * Shows one friend as a selectable row: PopulateData fills the name, level and avatar, with the
 * avatar texture set later when its cache load or download completes, and OnSelected keeps
 * isSelected and the check icon in step.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using CotcSdk;
using Zenject;
using Fentaza.Dreamscapes;

public class FriendSelectLayoutElementViewController : PrefabBasedMono
{
    public Button selectButton;
    public Text nameText;
    public Text levelText;
    public Image checkIcon;
    public RawImage avatarImage;

    [HideInInspector]
    public string friendId;
    [HideInInspector]
    public FriendInfo friendInfo;
    [HideInInspector]
    public bool isSelected;

    [Inject] ImageDownloader _imageDownloader;
    [Inject] LocalizationSystem _localizationSystem;

    public override void Reset(){}

    /// <summary>
    /// Clearing the selection on both enable and disable means the row never reappears with a
    /// leftover check.
    /// </summary>
    void OnEnable()
    {
        OnSelected(false);
    }

    void OnDisable()
    {
        OnSelected(false);
    }

    public void PopulateData(string friendId, FriendInfo friendInfo)
    {
        this.friendInfo = friendInfo;
        this.friendId = friendId;
        nameText.text = friendInfo.firstName;

        levelText.text = _localizationSystem.ParseFriendLevelCount("UI-new/loadout/window/title", friendInfo.lastClearedLevel.ToString());

        // On failure the error is only logged, so the previous avatar texture stays shown.
        _imageDownloader.LoadTextureFromCacheOrDownload(friendInfo.avatarUrl)
            .Subscribe(res =>
            {
                avatarImage.texture = res;
            }, ex =>
            {
                Debug.LogException(ex);
            });
    }

    public void OnSelected(bool isTrue)
    {
        isSelected = isTrue;

        checkIcon.gameObject.SetActive(isSelected);
    }
}
