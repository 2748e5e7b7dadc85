// Fired when a store purchase has been granted, with the prize it gave.
using Zenject;

namespace Fentaza.Dreamscapes
{
    public class IAPSuccessSignal : Signal<IAPSuccessSignal, IAPPrizeData> { }
}
