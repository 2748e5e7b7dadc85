// Dialogue actor id -> how that actor is drawn.
namespace Dreamscapes.Dialogue.Settings
{
    /// <summary>
    /// This is a non-generic subclass so Unity can serialize the dictionary field.
    /// </summary>
    [System.Serializable]
    public class ActorDict : AdvancedInspector.UDictionary<string, ActorPortraitData>
    {
    }
}
