/*
 * Binds the inspector-assigned UISettings object by instance, so UI code can inject it by type.
 */
using Fentaza.Dreamscapes.UI;
using UnityEngine;
using Zenject;

[CreateAssetMenu(fileName = "UISettingsInstaller", menuName = "Installers/UISettingsInstaller")]
public class UISettingsInstaller : ScriptableObjectInstaller<UISettingsInstaller>
{
    public UISettings uiSettings;

    public override void InstallBindings()
    {
        Container.BindInstance(uiSettings);
    }
}
