// Fired by PlayerProgress when one of the player currencies changes.
using Zenject;

namespace Fentaza.Dreamscapes
{
    /// <summary>
    /// It carries only which currency changed, not its old or new amount.
    /// </summary>
    public class CurrencyChangedSignal : Signal<CurrencyChangedSignal, CurrencyEnum> { }
}
