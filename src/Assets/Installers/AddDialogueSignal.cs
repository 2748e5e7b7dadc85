// UI framework signal, declared by UIFrameworkInstaller.
using Zenject;

namespace Fentaza.Dreamscapes
{
    public class AddDialogueSignal : Signal<AddDialogueSignal, BookKeepingDialogueData> { }
}
