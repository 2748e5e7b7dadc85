/*
 * Drives one purchasable coin pack in the shop. Setup stores the view model and fills in the
 * price, reward amounts, banner, banner panel sprite and main image, skipping most UI references
 * that were left unassigned. Reward amounts appear in either a normal or a special panel,
 * depending on whether the multiplier system has an IAP coin multiplier. While enabled, the
 * component forwards button clicks through OnClickedEvent and refreshes the banner text on each
 * localize signal. PrepareForAnimate and AnimateShow are meant to be called in that order: the
 * first hides the animated object, the second reactivates it and fires the enter trigger.
 */
using System;
using System.Globalization;
using Fentaza.Dreamscapes;
// using Fentaza.Dreamscapes.UI.Components;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class CoinShopViewController : PrefabBasedMono {
    [Inject]
    private IAPPrizeGetter iapPrizeGetter;
    [Inject]
    private OnLocalizeSignal onLocalizeSignal;
    [Inject]
    private MultiplierSystem multiplierSystem;

    public Button button;
    public Text iapPriceText;

    public GameObject banner;
    public Text bannerText;

    public Image image;
    public Image bannerPanel;

    public Animator animator;

    public GameObject normalPanel;
    public GameObject specialPanel;

    public Text iapNormalRewardText;
    public Text iapOriginRewardText;
    public Text iapBonusRewardText;

    public Action<CoinShopViewController> OnClickedEvent;

    /// <summary>
    /// This is its own writable copy of the en-US number format, so Awake can change it without
    /// touching any shared culture.
    /// </summary>
    private NumberFormatInfo nfi = new CultureInfo ("en-US", false).NumberFormat;
    private IAPShopItemViewModel model;

    public const string ANIMATE_KEY_TRIGGER_ENTER = "Trigger-Enter";
    public const string ANIMATE_KEY_TRIGGER_EXIT = "Trigger-Exit";
    public const string ANIMATE_STATE_EXIT_NAME = "Exit";

    /// <summary>
    /// Reads the model stored by Setup, so Setup must have run first.
    /// </summary>
    public string IapID {
        get {
            return model.IapID;
        }
    }

    public IAPPrize[] IapPrizes {
        get {
            return model.IapPrizes;
        }
    }

    public override void Reset () {

    }

    private void Awake () {
        // Drops decimals for the N format, so 12500 becomes 12,500 rather than 12,500.00 before
        // FormatRewardPrice replaces the separator.
        nfi.NumberDecimalDigits = 0;
    }

    private void OnEnable () {
        if (button != null) {
            // Added here and removed in OnDisable, so a disable and re-enable cycle leaves exactly
            // one listener.
            button.onClick.AddListener (OnClick);
        }

        onLocalizeSignal.Listen (HandleOnLocalize);
    }

    private void OnDisable () {
        if (button != null) {
            button.onClick.RemoveListener (OnClick);
        }

        onLocalizeSignal.Unlisten (HandleOnLocalize);
    }

    public virtual void Setup (IAPShopItemViewModel model) {
        this.model = model;

        SetIapPrice (model);
        SetIapRewardPrice (model);
        SetBanner (model);
        SetBannerPanel (model);
        SetImage (model);

    }

    private void SetIapPrice (IAPShopItemViewModel model) {
        iapPriceText.text = model.LocalPrice;
    }

    private void SetIapRewardPrice (IAPShopItemViewModel model) {
        // Only the first prize is shown, so the model must carry at least one prize.
        IAPPrize iapPrize = model.IapPrizes[0];
        // At most one of the two panels is active: the special one when an IAP coin multiplier
        // exists, the normal one otherwise.
        bool special = multiplierSystem.IsMultiplierExists (MultiplierTargetKey.IAP_COIN);

        if (normalPanel != null) {
            normalPanel.SetActive (!special);
        }

        if (specialPanel != null) {
            specialPanel.SetActive (special);
        }

        if (iapOriginRewardText != null) {
            iapOriginRewardText.text = (iapPrize.RewardType != EnumIAPPrizeRewardType.None) ? "0" : FormatRewardPrice (iapPrize, false);
        }

        if (iapBonusRewardText != null) {
            iapBonusRewardText.text = (iapPrize.RewardType != EnumIAPPrizeRewardType.None) ? "0" : FormatRewardPrice (iapPrize);
        }

        if (iapNormalRewardText != null) {
            iapNormalRewardText.text = (iapPrize.RewardType != EnumIAPPrizeRewardType.None) ? "0" : FormatRewardPrice (iapPrize, false);
        }
    }

    private void SetBanner (IAPShopItemViewModel model) {
        if (model.HasBanner) {
            if (banner != null) {
                banner.SetActive (true);
            }
            if (bannerText != null) {
                bannerText.text = LocalizationWrapper.GetTranslation (model.BannerText);
            }
        } else {
            if (banner != null) {
                banner.SetActive (false);
            }
        }
    }

    private void SetBannerPanel (IAPShopItemViewModel model) {
        if (model.HasBannerPanelImage) {
            if (bannerPanel != null) {
                bannerPanel.sprite = model.BannerPanelImage;
            }
        }
    }

    private void SetImage (IAPShopItemViewModel model) {
        if ((model.Image != null) && (image != null)) {
            image.sprite = model.Image;
        }
    }

    /// <summary>
    /// With useBonus the amount comes from iapPrizeGetter, otherwise the raw Amount is used. Commas
    /// become spaces, so 12500 gives 12 500.
    /// </summary>
    private string FormatRewardPrice (IAPPrize iapPrize, bool useBonus = true) {
        if (useBonus) {
            int amount = iapPrizeGetter.GetAmount (iapPrize);
            return amount.ToString ("N", nfi).Replace (",", " ");
        } else {
            return iapPrize.Amount.ToString ("N", nfi).Replace (",", " ");
        }
    }

    private void OnClick () {
        if (OnClickedEvent != null) {
            OnClickedEvent.Invoke (this);
        }
    }

    /*! Localize: update
     */

    private void HandleOnLocalize (string codeLanguage) {
        if (bannerText != null) {
            bannerText.text = LocalizationWrapper.GetTranslation (model.BannerText);
        }
    }

    /*! Animate section:
     */
    private void OnShow () {
        if (bannerText != null) {
            bannerText.text = LocalizationWrapper.GetTranslation (model.BannerText);
        }
    }

    public void PrepareForAnimate (bool show) {
        if (show) {
            // Hidden first so that AnimateShow(true) reactivates it just before setting the enter
            // trigger.
            animator.gameObject.SetActive (false);
        }
    }

    public void AnimateShow (bool show) {
        if (show) {
            // Refreshes the banner translation before the entry becomes visible.
            OnShow ();
            animator.gameObject.SetActive (true);
            animator.SetTrigger (ANIMATE_KEY_TRIGGER_ENTER);
        } else {
            animator.SetTrigger (ANIMATE_KEY_TRIGGER_EXIT);
        }

    }

}
