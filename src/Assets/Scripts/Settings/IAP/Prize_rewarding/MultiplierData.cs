// A reward multiplier from the remote config: what it multiplies, by how much, and when it is active.
using System;

[Serializable]
public class MultiplierData
{
    public MultiplierTargetKey targetKey;
    public float multiplier = 1f;
    public DateTime startDate = DateTime.MinValue;
    public DateTime endDate = DateTime.MaxValue;

    public bool IsActive(DateTime now)
    {
        return now >= startDate && now <= endDate;
    }
}
