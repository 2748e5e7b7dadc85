/*
 * Sends a named analytics event with key-value content.
 */
using System.Collections.Generic;

namespace Fentaza.Dreamscapes
{
    public interface IAnalyticsModule
    {
        void SendCustomEvent(string eventName, Dictionary<string, object> content);
    }
}
