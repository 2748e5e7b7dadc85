/*
 * Serializable row holding the reward list granted for the first Facebook link.
 */
using Fentaza.Dreamscapes;
using System.Collections.Generic;
using System.Runtime.Serialization;
using UnityEngine;

[System.Serializable]
[DataContract]
public class RewardsRow
{
    [DataMember]
    public List<GenericReward> firstFacebookLinkRewardList;
}
