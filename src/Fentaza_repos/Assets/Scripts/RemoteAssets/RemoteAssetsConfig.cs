using Newtonsoft.Json;
using Zenject;


public class RemoteAssetsConfig {
    [Inject]
    private AppEnvironmentData appEnvironmentData;

    private RemoteAssetsConfigsModel _config;
    private RemoteAssetsConfigsModel config
    {
        get
        {
            if (_config == null)
            {
                if (UnityEngine.Debug.isDebugBuild)
                {
                    UnityEngine.Debug.Log(appEnvironmentData.ENV);
                    UnityEngine.Debug.Log(appEnvironmentData.patchConfigPath);
                }
                string remoteAssetsConfigText = UnityEngine.Resources.Load<UnityEngine.TextAsset>(appEnvironmentData.patchConfigPath).text;
#if DEBUG
                UnityEngine.Debug.Log(remoteAssetsConfigText);
#endif
                _config = JsonConvert.DeserializeObject<RemoteAssetsConfigsModel>(remoteAssetsConfigText);
            }

            return _config;
        }
    }

    public bool IsUsingEncryption {
        get {
            return config.isUsingEncryption;
        }
    }

    public string AppConfigURL
    {
        get {
            if (UnityEngine.Debug.isDebugBuild)
            {
                UnityEngine.Debug.Log(config.rootURL + config.appConfigURL);
            }
            return config.rootURL + config.appConfigURL;
        }
    }

    public string AssetBundlesRootURL
    {
        get {
            return config.rootURL + config.assetBundlesBucket;
        }
    }

    public string AnnouncementManifestURL
    {
        get {
            return config.rootURL + config.announcementManifestURL;
        }
    }

    public string GetAnnouncementDataURL(string announcementId)
    {
        return config.rootURL + config.announcementDataBucket + announcementId + ".json";
    }

    public string ImagesRootURL
    {
        get {
            return config.rootURL + config.imagesBucket;
        }
    }

    public string DailyDealsURL
    {
        get {
            return config.rootURL + config.dailyDealsURL;
        }
    }

    public string GetLevelDataURL(LevelDataManifestModel levelDataManifestModel)
    {
        return config.rootURL + config.matchThreeLevelsBucket + levelDataManifestModel.levelID + ".json";
    }

    public string GetLevelDataURL(string levelID)
    {
        return config.rootURL + config.matchThreeLevelsBucket + levelID + ".json";
    }
}
