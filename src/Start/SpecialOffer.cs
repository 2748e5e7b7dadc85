// The special offer window of 04-Environment (state IAP_SpecialOffer, laid out by UISettings): queued by the main menu when
// SegmentedOfferSystem finds an offer (or opened by its widget): the offer's banner, the running timer, the previous and
// current prices, Buy, Close and the blocker around the window.
using Fentaza.Dreamscapes.UI;
using UnityEngine;
using UnityEngine.UI;
using static Compose;

public static class SpecialOffer
{
    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
    static void Register() => EngineHost.RegisterPrefab("UI/Environment/SpecialOffer", Build);

    static GameObject Build()
    {
        var root = Window("SpecialOffer", EnumWindowName.IAP_SpecialOffer);
        var view = root.AddComponent<SpecialOfferView>();
        view.buttonBlocker = Button(Child(root, "Blocker"));
        var window = Child(root, "Window");
        Label(window, "Title", "Special offer!");
        view.imageOffer = Child(window, "Banner").AddComponent<RawImage>();
        view.imageOfferLoadingDark = Child(window, "LoadingDark").AddComponent<Image>();
        view.imageOfferLoading = Child(window, "Loading").AddComponent<Image>();
        view.textTimer = Label(window, "Timer", "");
        view.textPrevPrice = Label(window, "PrevPrice", "");
        view.buttonBuy = Button(Child(window, "Buy"));
        view.textCurrPrice = Label(view.buttonBuy.gameObject, "Price", "");
        view.buttonClose = Button(window, "Close", "X");
        root.AddComponent<SpecialOfferViewController>();
        return root;
    }
}
