/*
 * Compares the running app version with two versions from a config and reports any gap by
 * throwing. The mandatory check comes first, so a client below both versions gets only the
 * mandatory exception.
 */
using System;

using Zenject;

public class AppConfigValidator
{
    [Inject]
    private LocalConfigManager localConfigManager;

    public void ValidateClientCompatibility(AppConfigUnified appConfig)
    {
        
        System.Version currentClientVersion = VersionHelper.ParseVersion(UnityEngine.Application.version);
        System.Version liveAppVersion = VersionHelper.ParseVersion(appConfig.ver.liveAppVersion);
        System.Version clientCompatibilityVersion = VersionHelper.ParseVersion(appConfig.ver.clientCompatibilityVersion);
        
        // Example: client 1.2.0 with compatibility 1.3.0 throws mandatory; client 1.3.5 with live
        // 1.4.0 throws optional; client 1.4.0 throws nothing.
        if (IsClientRequireMandatoryUpdate(currentClientVersion, clientCompatibilityVersion))
        {
            throw new MandatoryUpdateVersionException(
                "Force Update to: " + clientCompatibilityVersion
            );
        }

        if (IsClientOutOfDate(currentClientVersion, liveAppVersion))
        {
            throw new OptionalUpdateVersionException(
                "Optional Update to: " + liveAppVersion
            );
        }
    }

    /// <summary>
    /// Strictly lower only; an equal version is not out of date.
    /// </summary>
    bool IsClientOutOfDate(System.Version currentClientVersion, System.Version liveAppVersion)
    {
        return currentClientVersion.CompareTo(liveAppVersion) < 0;
    }

    bool IsClientRequireMandatoryUpdate(System.Version currentClientVersion, System.Version clientCompatibilityVersion)
    {
        return currentClientVersion.CompareTo(clientCompatibilityVersion) < 0;
    }
}
