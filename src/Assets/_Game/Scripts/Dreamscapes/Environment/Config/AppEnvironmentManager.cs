/*
 * Switches the injected AppEnvironmentData between development, sandbox, staging and production by
 * changing it in place. Each method writes the ENV field, and every method except SetToDevelopment
 * also writes the matching remote config path.
 */
using Zenject;
using UnityEngine;

public class AppEnvironmentManager  {

    [Inject] AppEnvironmentData appEnvironmentData;

    /// <summary>
    /// Leaves patchConfigPath as it is, so it keeps the last path set: the production path by
    /// default, or whatever an earlier call wrote.
    /// </summary>
    public void SetToDevelopment() {
        this.appEnvironmentData.ENV = AppENV.DEVELOPMENT;
    }

    public void SetToSandbox() {
        Debug.Log("Set to SANDBOX");
        this.appEnvironmentData.ENV = AppENV.SANDBOX;
        this.appEnvironmentData.patchConfigPath = "Global Settings/Remote-Assets-Configs/sandbox-config";
    }

    public void SetToStaging() {
        Debug.Log("Set TO STAGING");
        this.appEnvironmentData.ENV = AppENV.STAGING;
        this.appEnvironmentData.patchConfigPath = "Global Settings/Remote-Assets-Configs/staging-config";
    }

    public void SetToProduction() {
        this.appEnvironmentData.ENV = AppENV.PRODUCTION;
        this.appEnvironmentData.patchConfigPath = "Global Settings/Remote-Assets-Configs/production-config";
    }

}
