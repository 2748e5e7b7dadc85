// UI framework signal, declared by UIFrameworkInstaller.
using Zenject;

namespace Fentaza.Dreamscapes
{
    public class ChangeWindowSignal : Signal<ChangeWindowSignal, bool> { }
}
