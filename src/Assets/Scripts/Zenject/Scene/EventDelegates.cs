// Shared event signatures of the Vellaro helpers.
namespace Vellaro.Event
{
    public static class EventDelegates
    {
        public delegate void StringEvent(string value);
    }
}
