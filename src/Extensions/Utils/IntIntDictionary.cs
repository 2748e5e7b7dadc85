/*
 * Concrete serializable int-to-int dictionary for the AdvancedInspector dictionary type.
 */
namespace Fentaza.Dreamscapes
{
    [System.Serializable]
    public class IntIntDictionary : AdvancedInspector.UDictionary<int, int>
    {
    }
}
