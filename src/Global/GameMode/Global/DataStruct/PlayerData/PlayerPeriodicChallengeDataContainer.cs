/*
 * Serializable holder for a list of periodic challenge records; the constructor creates the list
 * empty, so it is not null on a fresh instance, and the list itself does not stop two records from
 * sharing a challenge id.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using UnityEngine;

namespace Fentaza.Dreamscapes
{
    [System.Serializable]
    [DataContract]
	public class PlayerPeriodicChallengeDataContainer
	{
		[DataMember]
		public List<PlayerPeriodicChallengeData> playerPeriodicChallengeDataList;

		public PlayerPeriodicChallengeDataContainer()
		{
            playerPeriodicChallengeDataList = new List<PlayerPeriodicChallengeData>();
        }
    }
}
