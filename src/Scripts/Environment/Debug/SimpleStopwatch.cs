/*
 * Named timers in one static dictionary shared by all callers. Start records DateTime.Now under an
 * id, and Stop returns the elapsed time and frees the id for reuse. Starting an id that is already
 * running, or stopping one that is not, throws. For example, a Start at 10:00:00.250 and a Stop at
 * 10:00:01.000 return 750 ms.
 */
using System;
using System.Collections.Generic;

public static class SimpleStopwatch
{
    static readonly Dictionary<string, DateTime> Dictionary = new Dictionary<string, DateTime>();

    public static void Start(string id)
    {
        if (Dictionary.ContainsKey(id))
        {
            throw new Exception($"StopWatch with id '{id}' already exists");
        }

        Dictionary.Add(id, DateTime.Now);
    }

    public static TimeSpan Stop(string id)
    {
        if (!Dictionary.ContainsKey(id))
        {
            throw new Exception($"StopWatch with id '{id}' not found");
        }

        var startDate = Dictionary[id];
        var endDate = DateTime.Now;

        var timeSpan = endDate.Subtract(startDate);

        Dictionary.Remove(id);

        return timeSpan;
    }
}
