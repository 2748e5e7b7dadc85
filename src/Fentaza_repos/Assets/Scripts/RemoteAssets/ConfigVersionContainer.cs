using System;

using Newtonsoft.Json;

[Serializable]
public class ConfigVersionContainer
{
    public string configVersion;
    public string liveAppVersion;
    // The minimum possible client version that will work with the live config
    public string clientCompatibilityVersion;
    public string configTag;

    public ConfigVersionContainer()
    {
        this.configVersion = "0.0.0";
        this.liveAppVersion = "0.0.0";
        this.clientCompatibilityVersion = this.liveAppVersion;
        this.configTag = "default";
    }
}
