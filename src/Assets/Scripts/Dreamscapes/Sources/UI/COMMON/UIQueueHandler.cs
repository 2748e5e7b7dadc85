/*
 * Queue categories: UI, environment, or other.
 */
namespace Fentaza.Dreamscapes.UI
{
    public enum UIQueueType
    {
        UI,
        ENVIRONMENT,
        OTHER,
    }
}
