/*
 * Stamps save metadata. RefreshMetaData writes the current UTC time as formatted text and the
 * running build's Application.version. The setters let callers write those values directly, and
 * the rate-us flag as well.
 */
using UnityEngine;

namespace Fentaza.Dreamscapes {
	using CodeStage.AntiCheat.ObscuredTypes;

	public class PlayerSaveMetaDataMutator  {

		#region Zenject Injection
		[Zenject.Inject]
		private PlayerSaveMetaData playerSaveMetaData;
		#endregion 

		#region Public Method
		public void RefreshMetaData (){
			RefreshLastUpdateTime();
			RefreshAppVersion();
		}

		public void RefreshLastUpdateTime(){
			SetLastUpdateTime(System.DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss \"GMT\"zzz"));
		}

		public void RefreshAppVersion(){
			SetAppVersion(Application.version);
		}

		public void SetLastUpdateTime(string val){
			playerSaveMetaData.lastUpdateTime.Value = val;
		}

		public void SetAppVersion(string val){
			playerSaveMetaData.appVersion.Value = val;
		}

        public void SetEverRateUs(bool val)
        {
            playerSaveMetaData.everRateus.Value = val;
        }
        #endregion 
    }
}
