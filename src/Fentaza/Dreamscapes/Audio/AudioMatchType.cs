// The sound a match makes: none, a normal match, or a match that makes a bomb.
namespace Fentaza.Dreamscapes.Audio
{
    public enum AudioMatchType
    {
        /// <summary>
        /// NONE is 0, which is the default of an unset AudioMatchType.
        /// </summary>
        NONE,
        NORMAL_MATCH,
        MAKE_EXPLOSIVE
    }
}
