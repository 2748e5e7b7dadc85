// Settings of the ad networks, set on the AdsInstaller (IronSource is the one the game uses).
using System;

public static class AdsServiceSettings
{
    [Serializable]
    public class IronSource
    {
    }
}
