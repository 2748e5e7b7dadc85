/*
 * Holds build identification values edited on a ScriptableObject asset and registers that one
 * serialized object with the Zenject container for injection.
 */
using System;
using Zenject;
using UnityEngine;

[CreateAssetMenu(fileName = "AppBuildIdentifierInstaller", menuName = "Installers/AppBuildIdentifierInstaller")]
public class AppBuildIdentifierInstaller : ScriptableObjectInstaller<AppBuildIdentifierInstaller> {

    public AppBuildIdentifier appBuildIdentifier;

    public override void InstallBindings() {
        Container.BindInstance(appBuildIdentifier).AsSingle();
    }
}

[Serializable]
public class AppBuildIdentifier {

    public const string DEFAULT_BUILD_TAG = "default";

    [Header("App Version (FOR EDITING ONLY!!!)")]
    public string appVersion;
    public int androidVersionCode;

    [Header("Build Data")]
    [SerializeField]
    string buildTag = DEFAULT_BUILD_TAG;

    public string BuildTag {
        get {
            // A whitespace-only tag such as "   " counts as empty and yields "default"; a
            // non-blank tag comes back untrimmed, so " beta " stays " beta ".
            if(string.IsNullOrEmpty(buildTag.Trim())) {
                return DEFAULT_BUILD_TAG;
            } else {
                return buildTag;
            }
        }
        set {
            // Stored unchanged; the default is substituted only when reading.
            buildTag = value;
        }
    }
}
