using System;

namespace Fentaza.Dreamscapes.UI
{
    /// <summary>Serializable string-to-string dictionary (e.g. a notification's messages by key).</summary>
    [Serializable]
    public class StringStringDictionary : AdvancedInspector.UDictionary<string, string> { }
}
