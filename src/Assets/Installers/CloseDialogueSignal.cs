// UI framework signal, declared by UIFrameworkInstaller.
using Zenject;

namespace Fentaza.Dreamscapes
{
    public class CloseDialogueSignal : Signal<CloseDialogueSignal, string, bool> { }
}
