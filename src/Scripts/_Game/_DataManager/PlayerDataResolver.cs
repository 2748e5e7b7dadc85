/*
 * Declares a resolver that receives the player data manager, a cloud save service and load
 * bookkeeping through Zenject field injection.
 */
using UnityEngine;
using Fentaza.Dreamscapes;
using Fentaza.CloudSave;
using Newtonsoft.Json;

public class PlayerDataResolver  {

	#region Zenject Injection
	[Zenject.Inject]
	private PlayerDataManager playerDataManager;

	[Zenject.Inject]
	private ICloudSaveService cloudSaveService;

	[Zenject.Inject]
	private BookKeepingLoadData bookKeepingLoadData;
	#endregion   


    public void ResolvePlayerData (){
    }
}
