/*
 * Keeps the music and sound-effect on/off flags as two obscured reactive booleans, both created by
 * the constructor so neither is null on a fresh instance, plus two string key constants for them.
 */
using UnityEngine;
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Runtime.Serialization;

namespace Fentaza.Dreamscapes
{
    [System.Serializable]
    [DataContract]
    public class PlayerAudioSettingData
    {

        public PlayerAudioSettingData()
        {
            isMusicOn = new ObscuredBoolReactiveProperty();
            isSfxOn = new ObscuredBoolReactiveProperty();
        }

        [DataMember]
        public ObscuredBoolReactiveProperty isMusicOn { get; private set; }

        [DataMember]
        public ObscuredBoolReactiveProperty isSfxOn { get; private set; }


        public const string PLAYER_MUSIC_ENABLED_KEY = "Music";
        public const string PLAYER_SFX_ENABLED_KEY = "SFX";

    }

}
