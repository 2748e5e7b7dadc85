using System.Collections.Generic;
using System.Runtime.Serialization;

/// <summary>Play-on settings from the app config: whether play on is unlimited and the reward for the n-th play on.</summary>
[System.Serializable]
[DataContract]
public class PlayOnConfigData
{
    [DataMember]
    public bool isPlayOnUnlimited = false;

    /// <summary>Entry i is used for the (i + 1)-th loss of the level; the last entry repeats.</summary>
    [DataMember]
    public List<PlayOnRewardData> playOnRewardDataList = new List<PlayOnRewardData>();

    public PlayOnConfigData() { }
}
