/*
 * Stores one periodic challenge's progress as obscured reactive values: its id, level and life
 * count, a double for when life last changed, and a list of claimed rewards. Both constructors
 * create every field, so none is null; they differ only in the id.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System.Runtime.Serialization;
using UnityEngine;

namespace Fentaza.Dreamscapes
{
	[System.Serializable]
	[DataContract]
    public class PlayerPeriodicChallengeData
	{
		/// <summary>
		/// Key names need not match field names; for example, the life-last-added key sits beside
		/// the lifeLastChanged field.
		/// </summary>
		public const string PERIODIC_CHALLENGE_KEY = "PeriodicChallengeData";
        public const string PERIODIC_CHALLENGE_LEVEL_KEY = "PeriodicChallengeLevel";
        public const string PERIODIC_CHALLENGE_LIFE_KEY = "PeriodicChallengeLife";
		public const string PERIODIC_CHALLENGE_LIFE_LAST_ADDED_KEY = "PeriodicChallengeLifeLastAdded";
		public const string PERIODIC_CHALLENGE_CLAIM_REWARD_KEY = "PeriodicChallengeClaimReward";

		[DataMember]
		public ObscuredStringReactiveProperty challengeID;

      	[DataMember]
      	public ObscuredIntReactiveProperty level;

        [DataMember]
        public ObscuredIntReactiveProperty life;

		[DataMember]
		public ObscuredDoubleReactiveProperty lifeLastChanged;
        
        [DataMember]
        public ObscuredStringReactiveCollection claimRewardList;
        
        /// <summary>
        /// The parameterless form leaves challengeID at the property's default value; the overload
        /// below sets it from the given id.
        /// </summary>
        public PlayerPeriodicChallengeData()
        {
            challengeID = new ObscuredStringReactiveProperty();
            level = new ObscuredIntReactiveProperty();
            life = new ObscuredIntReactiveProperty();
            lifeLastChanged = new ObscuredDoubleReactiveProperty();
            claimRewardList = new ObscuredStringReactiveCollection();
        }

		public PlayerPeriodicChallengeData(string id)
		{
			challengeID = new ObscuredStringReactiveProperty(id);
			level = new ObscuredIntReactiveProperty();
			life = new ObscuredIntReactiveProperty();
			lifeLastChanged = new ObscuredDoubleReactiveProperty();
			claimRewardList = new ObscuredStringReactiveCollection();
		}
    }
}
