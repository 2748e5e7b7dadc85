/*
 * Moves player data between the player data manager and a JSON file, and shows the current coin,
 * life, shovel and booster counts in a UI text. Start sets up the serializer settings and the
 * resource path, and both saving and loading depend on them, so neither should run before Start.
 * Saving serializes the manager's local data object into a file under the project's asset folder.
 * Loading reads that path back through Resources and passes the object to the manager. Update
 * rebuilds the text every frame.
 */
using System.IO;
using FullSerializer;
using Newtonsoft.Json;
using Fentaza.CloudSave;
using Fentaza.Dreamscapes;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class TestSavePlayerData : MonoBehaviour
{
    [Inject] private PlayerDataManager playerDataManager;
    [Inject] private PlayerStateData playerStateData;
    [Inject] private PlayerBoosterData playerBoosterData;
    [Inject] private PlayerBoosterDataMutator playerBoosterDataMutator;
    
    [Inject] ICloudSaveService cloudSaveService;

    public Text textProgress;
    
    private JsonSerializerSettings settings;
    private string dataPath = string.Empty;

    void Start()
    {
        InitSaveSetting();
        UpdateProgressText();
    }

    void Update()
    {
        UpdateProgressText();
    }

    void InitSaveSetting()
    {
        dataPath = @"CloudSaveData/PD";
        // Loading reuses these settings, so both directions read and write type names and use the
        // same converter.
        settings = new JsonSerializerSettings()
        {
            TypeNameHandling = TypeNameHandling.Objects
        };
        
        settings.Converters.Add(new ObscuredValueConverter());
    }
    
    
    public void SavePlayerDataMinified()
    {
        SavePlayerDataToJSON(Formatting.None);
    }

    public void SavePlayerDataIndented()
    {
        SavePlayerDataToJSON(Formatting.Indented);
    }
    
    /// <summary>
    /// Formatting changes only whitespace, so minified and indented files load the same way.
    /// </summary>
    void SavePlayerDataToJSON(Formatting format)
    {
        //Set the PlayerData to your JSON Save File
        var text = Application.dataPath + "/@@-SOLLERIO/02-Sandbox/Cloud Save Test/Resources/" + dataPath + ".json";
        // The target path is Application.dataPath plus a fixed folder, dataPath and a .json
        // extension.
        var playerData = playerDataManager.LoadLocalPlayerDataObject();
        var serializedContent = JsonConvert.SerializeObject(playerData, format, settings);
        File.WriteAllText(text, serializedContent);
    }
    
    public void LoadPlayerDataFromJSON()
    {
        // Resources.Load takes a path relative to a Resources folder with no extension, so
        // dataPath is used bare here.
        var jsonFile = Resources.Load<TextAsset>(dataPath);
        var obj = JsonConvert.DeserializeObject<PlayerData>(jsonFile.text, settings);
        playerDataManager.SavePlayerDataFromObject(obj);
    }

    void UpdateProgressText()
    {
        var progress = string.Empty;
        progress += "COIN : " + playerStateData.coin.Value + "\n";
        progress += "LIFE : " + playerStateData.life.Value + "\n";
        progress += "SHOVEL : " + playerBoosterData.shovel.Value + "\n";
        progress += "BOOSTER STRIPE : " + playerBoosterDataMutator.GetBoosterAmount(BoosterType.STRIPE_AREA) + "\n";
        progress += "BOOSTER RAINBOW : " + playerBoosterDataMutator.GetBoosterAmount(BoosterType.RAINBOW) + "\n";
        progress += "BOOSTER DOUBLE FLYING : " + playerBoosterDataMutator.GetBoosterAmount(BoosterType.DOUBLE_FLYING);
        
        // textProgress must be assigned in the inspector, because this runs every frame.
        textProgress.text = progress;
    }

    public void SaveToCloud()
    {
    }

    public void LoadFromCloud()
    {
    }

    public void ResolvePlayerData()
    {
    }
}
