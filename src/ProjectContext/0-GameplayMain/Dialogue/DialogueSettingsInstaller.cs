/*
 * Asset-based installer, created from the Installers menu, that binds its assigned
 * DialogueSettings instance into the container for injection.
 */
using Dreamscapes.Dialogue.Settings;
using UnityEngine;
using Zenject;

[CreateAssetMenu(fileName = "DialogueSettingsInstaller", menuName = "Installers/DialogueSettingsInstaller")]
public class DialogueSettingsInstaller : ScriptableObjectInstaller<DialogueSettingsInstaller>
{
    public DialogueSettings dialogueSettings;

    public override void InstallBindings()
    {
        Container.BindInstance(dialogueSettings);
    }
}
