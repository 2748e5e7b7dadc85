/*
 * Invokes an inspector-set UnityEvent whenever the quest system reports a removed quest, whatever
 * its ID; the handler is added in Start and removed in OnDestroy.
 */
using Dreamscapes.Quest;
using Zenject;
using UnityEngine;
using UnityEngine.Events;

public class TriggerOnQuestFinished : MonoBehaviour
{
    [Inject] private QuestSystem questSystem;
    public UnityEvent onQuestFinish;

    void Start()
    {
        questSystem.onQuestRemoved += OnQuestFinish;
    }
    
    void OnDestroy()
    {
        questSystem.onQuestRemoved -= OnQuestFinish;
    }

    void OnQuestFinish(string questId)
    {
        onQuestFinish.Invoke();
    }
    
}
