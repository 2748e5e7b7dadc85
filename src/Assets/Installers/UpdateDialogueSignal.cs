// UI framework signal, declared by UIFrameworkInstaller.
using Dreamscapes.Dialogue;
using Zenject;

namespace Fentaza.Dreamscapes
{
    public class UpdateDialogueSignal : Signal<UpdateDialogueSignal, string, DialogueItem> { }
}
