/*
 * Plain view-model data for one in-app purchase shop entry, covering product id, local price,
 * prizes, banner, type and image. The banner flags are computed when read.
 */
using Fentaza.Dreamscapes;
using UnityEngine;

public class IAPShopItemViewModel 
{
    public string IapID { get; set; }
    public string LocalPrice { get; set; }

    // for bundle
    public ParentIAPViewModel parentIap { get; set; }

    public IAPPrize[] IapPrizes { get; set; }
    
    public string BannerText { get; set; }
    /// <summary>
    /// Null or empty banner text counts as no banner.
    /// </summary>
    public bool HasBanner { get { return !string.IsNullOrEmpty(BannerText); } }
    
    public Sprite BannerPanelImage { get; set; }
    public bool HasBannerPanelImage { get { return BannerPanelImage != null; } }

    public IAPPrizeDataType Type { get; set; }

    public Sprite Image { get; set; }

    public IAPShopItemViewModel()
    {
    }
}

/// <summary>
/// Holds the id and price of the bundle that an item belongs to, both set at construction.
/// </summary>
public class ParentIAPViewModel
{
    public string IapID { get; set; }
    public string LocalPrice { get; set; }

    public ParentIAPViewModel(string IapID, string LocalPrice)
    {
        this.IapID = IapID;
        this.LocalPrice = LocalPrice;
    }
}
