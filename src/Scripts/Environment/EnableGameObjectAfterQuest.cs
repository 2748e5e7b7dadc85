/*
 * Component holding a quest model and an initial-active flag, with player quest data and the
 * quest-finished signal supplied by Zenject field injection.
 */
using AdvancedInspector;
using Fentaza.Dreamscapes;
using Fentaza.Dreamscapes.GlobalSignal;
using UnityEngine;
using Zenject;

public class EnableGameObjectAfterQuest : MonoBehaviour
{
    public bool InitialStateIsActive;

    [Inject] private PlayerQuestDataMutator playerData;
    
    [Inject] private QuestFinishedSignal questFinishedSignal;

    [DontAllowSceneObject] public QuestModel model;

    private void Awake()
    {
    }

    private void OnDestroy()
    {
    }

    private void CheckQuestAndActivate()
    {
    }
}
