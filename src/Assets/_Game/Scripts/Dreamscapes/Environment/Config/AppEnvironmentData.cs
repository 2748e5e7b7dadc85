/*
 * Holds the current app environment and its remote config path, which start out set to production.
 */
using System;

public class AppEnvironmentData  {

    public AppENV ENV;
    public String patchConfigPath = "Global Settings/Remote-Assets-Configs/production-config";
    public string configVersion = "0.0.0";

}
