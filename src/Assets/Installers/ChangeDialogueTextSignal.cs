// UI framework signal, declared by UIFrameworkInstaller.
using Zenject;

namespace Fentaza.Dreamscapes
{
    public class ChangeDialogueTextSignal : Signal<ChangeDialogueTextSignal, string> { }
}
