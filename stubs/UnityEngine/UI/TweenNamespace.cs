// The namespace UnityEngine.UI.Tween, imported by two of the game's button helpers that use nothing from it.
namespace UnityEngine.UI.Tween
{
    internal static class NamespaceMarker { }
}
