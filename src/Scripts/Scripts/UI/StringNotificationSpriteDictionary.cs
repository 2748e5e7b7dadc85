using System;

namespace Fentaza.Dreamscapes.UI
{
    /// <summary>Serializable dictionary of a notification's sprites by key.</summary>
    [Serializable]
    public class StringNotificationSpriteDictionary : AdvancedInspector.UDictionary<string, NotificationSprite> { }
}
