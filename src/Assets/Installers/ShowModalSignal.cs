// UI framework signal, declared by UIFrameworkInstaller.
using Fentaza.Dreamscapes.UI;
using Zenject;

namespace Fentaza.Dreamscapes
{
    public class ShowModalSignal : Signal<ShowModalSignal, EnumState> { }
}
