// The IAP shop (state IAP_Shop, laid out by UISettings in 04-Environment and 05-Match-Three): the player's coins, the normal
// view (bundles, coin packs and the show-more button) and the more view, the special-bonus banner, Close; and its items:
// a coin pack (price, coins, picture, banner) and a bundle (title and one reward element per prize).
using Fentaza.Dreamscapes.UI;
using UnityEngine;
using UnityEngine.UI;
using static Compose;

public static class Shop
{
    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
    static void Register()
    {
        EngineHost.RegisterPrefab("UI/Common/Shop", BuildShop);
        EngineHost.RegisterPrefab("UI/Common/ShopItem", () => BuildItem<CoinShopViewController>("CoinPack").gameObject);
        EngineHost.RegisterPrefab("UI/Common/ShopItemLong", BuildBundle);
    }

    static GameObject BuildShop()
    {
        var root = Window("Shop", EnumWindowName.Shop);
        var shop = root.AddComponent<IAPShopWindowViewController>();
        var window = Child(root, "Window");
        Label(window, "Title", "Shop");
        shop.textCoin = Label(Child(window, "Coin"), "Count", "");
        shop.specialBanner = Child(window, "SpecialBanner");
        shop.textBonusPercentage = Label(shop.specialBanner, "Percent", "");
        shop.panelImageNormal = Child(window, "PanelNormal");
        shop.panelImageSpecial = Child(window, "PanelSpecial");
        shop.coinShopItemPrefab = Resources.Load<GameObject>("UI/Common/ShopItem");
        shop.coinShopItemLongPrefab = Resources.Load<GameObject>("UI/Common/ShopItemLong");

        shop.normalContainer = Child(window, "Normal");
        shop.scrollRectNormal = shop.normalContainer.AddComponent<ScrollRect>();
        shop.coinShopItemLongParentNormal = Child(shop.normalContainer, "Bundles").transform;
        shop.coinShopItemParentNormal = Child(shop.normalContainer, "Packs").transform;
        shop.buttonShowMore = Button(shop.coinShopItemParentNormal.gameObject, "ShowMore", "Show more");
        shop.moreLayoutElement = shop.buttonShowMore.gameObject;
        shop.animatorMoreButton = shop.moreLayoutElement.AddComponent<Animator>();

        shop.moreContainer = Child(window, "More");
        shop.scrollRectMore = shop.moreContainer.AddComponent<ScrollRect>();
        shop.coinShopItemLongParentMore = Child(shop.moreContainer, "Bundles").transform;
        shop.coinShopItemParentMore = Child(shop.moreContainer, "Packs").transform;
        shop.moreContainer.SetActive(false);

        shop.buttonClose = Button(window, "Close", "X");
        return root;
    }

    // A shop item: the button and, under its animated content, the price, the coins (normal and special-bonus panels),
    // the picture and the banner.
    static T BuildItem<T>(string name) where T : CoinShopViewController
    {
        var root = new GameObject(name);
        var item = root.AddComponent<T>();
        item.button = Button(root);
        var content = Child(root, "Content");
        item.animator = content.AddComponent<Animator>();
        item.image = Child(content, "Image").AddComponent<Image>();
        item.iapPriceText = Label(content, "Price", "");
        item.normalPanel = Child(content, "Normal");
        item.iapNormalRewardText = Label(item.normalPanel, "Coins", "");
        item.specialPanel = Child(content, "Special");
        item.iapOriginRewardText = Label(item.specialPanel, "Coins", "");
        item.iapBonusRewardText = Label(item.specialPanel, "Bonus", "");
        item.banner = Child(content, "Banner");
        item.bannerPanel = item.banner.AddComponent<Image>();
        item.bannerText = Label(item.banner, "Text", "");
        return item;
    }

    static GameObject BuildBundle()
    {
        var item = BuildItem<BundleShopViewController>("Bundle");
        var content = item.animator.gameObject;
        item.textTitle = Label(content, "Title", "");
        item.rewardParent = Child(content, "Rewards").transform;
        item.rewardLayoutElementPrefab = Resources.Load<GameObject>(Reward.ItemPrefab);
        return item.gameObject;
    }
}
