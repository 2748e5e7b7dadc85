// A named dialogue variable and its value.
namespace Dreamscapes.Dialogue.Settings
{
    /// <summary>
    /// This is Serializable so lists of variables can be edited in the inspector.
    /// </summary>
    [System.Serializable]
    public struct KeyValueStruct
    {
        public string key;
        public string value;
    }
}
