/*
 * Keeps the new-task window in step with quest bookkeeping. While the window is enabled, it
 * subscribes to questNewTask and passes each quest to the view. Disabling clears the subscription,
 * so each enable subscribes afresh.
 */
using System;
using Dreamscapes.Quest;
using Fentaza.Dreamscapes;
using Fentaza.Dreamscapes.UI;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

[RequireComponent(typeof(NewTaskWindowView))]
public class NewTaskWindowViewController : MonoBehaviour
{
    [Inject]
    private BookKeepingQuestData bookKeepingQuestData;

    private NewTaskWindowView _newTaskWindowView;
    private CompositeDisposable disposables;
    
    private void Awake()
    {
        _newTaskWindowView = GetComponent<NewTaskWindowView>();
        disposables = new CompositeDisposable();
    }

    private void OnEnable()
    {
        bookKeepingQuestData.questNewTask.Subscribe(quest =>
        {
            SetQuest(quest);
        })
        .AddTo(disposables);
    }

    private void OnDisable()
    {
        // Clear, unlike Dispose, leaves the container usable for the next OnEnable.
        disposables.Clear();
    }

    public void SetQuest(Quest quest)
    {
        _newTaskWindowView.SetQuest(quest);
    }
}
