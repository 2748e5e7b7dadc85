/*
 * Compares the app version in the local save data with the cloud save's, logging both and the
 * result. It reports the local data as OLDER, NEWER or SAME relative to the cloud.
 */
using UnityEngine;

public static class PlayerDataUtility {

	public static ResultCompare PlayerData_CompareAppVersion (Fentaza.Dreamscapes.PlayerData local, Fentaza.Dreamscapes.PlayerData cloud){
		
		Debug.Log("Local version " + (string)local.playerSaveMetaData.appVersion.Value);
		Debug.Log("Cloud version " + (string)cloud.playerSaveMetaData.appVersion.Value);
		var v1 = VersionHelper.ParseVersion((string)local.playerSaveMetaData.appVersion.Value); //for local on this device
		var v2 = VersionHelper.ParseVersion((string)cloud.playerSaveMetaData.appVersion.Value); //earlier saved on cloud

		var result = v1.CompareTo(v2);
		Debug.Log("Compare result = " + result);
		// A negative CompareTo result means the local version ranks below the cloud one.
		if(result < 0){
			return ResultCompare.OLDER;
		}else if(result > 0){
			return ResultCompare.NEWER;
		}

		return ResultCompare.SAME;
	}

}
