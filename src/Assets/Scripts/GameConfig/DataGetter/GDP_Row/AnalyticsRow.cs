// Analytics part of the app config: event schema version, idle time before a player counts as idle, and the levels whose finish is reported.
using System.Collections.Generic;
using System.Runtime.Serialization;

[System.Serializable]
[DataContract]
public class AnalyticsRow
{
    [DataMember] public int analyticsVersion = 1;
    [DataMember] public float playerIdleThreshold = 30f;
    [DataMember] public List<int> levelFinishTriggerList = new List<int>();
}
