/// <summary>
/// Plain data model of remote asset settings: root URL, environment name, encryption flag, and the
/// URLs and bucket names for configs, bundles, announcements, levels, deals and images.
/// </summary>
public class RemoteAssetsConfigsModel {
    public string rootURL;
    public string activeEnvironment;
    public bool isUsingEncryption;


    public string appConfigURL;

    public string assetBundlesBucket;

    public string announcementManifestURL;
    public string announcementDataBucket;

    public string matchThreeLevelsBucket;

    public string dailyDealsURL;

    public string imagesBucket;
}
