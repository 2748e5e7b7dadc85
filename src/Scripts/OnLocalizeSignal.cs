// Fired when the game language changes, with the new language code.
using Zenject;

namespace Fentaza.Dreamscapes
{
    public class OnLocalizeSignal : Signal<OnLocalizeSignal, string> { }
}
