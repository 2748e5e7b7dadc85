/*
 * Binds the quest and dialogue systems as singletons under their own types and every interface
 * they implement.
 */
using Dreamscapes.Dialogue;
using Dreamscapes.Quest;
using UnityEngine;
using Zenject;

public class QuestDialogInstaller : MonoInstaller
{
    public override void InstallBindings()
    {
        Container.BindInterfacesAndSelfTo<QuestSystem>().AsSingle();
        Container.BindInterfacesAndSelfTo<DialogueSystem>().AsSingle();
    }
}
