/*
 * Outcomes of showing an ad; NONE is value zero and so the default.
 */
namespace Fentaza.Dreamscapes
{
    public enum AdsShowResult
    {
        NONE,
        FINISHED,
        SKIPPED,
        FAILED,
        NOT_READY
    }
}
