/*
 * Shows a quest's icon and translated description in the new-task window. A null quest leaves the
 * current image and text unchanged.
 */
using Dreamscapes.Quest;
using Fentaza.Dreamscapes.UI;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class NewTaskWindowView : MonoBehaviour, IResetAble
{
    public Image imageNewTask;
    public Text textTaskDescription;

    [Inject]
    private QuestSystem questSystem;
    
    public void Reset()
    {
        
    }

    public void SetQuest(Quest quest)
    {
        if (quest != null)
        {
            imageNewTask.sprite = questSystem.GetQuestIcon(quest);
            // The translation key is the quest id after the Quest/ prefix.
            textTaskDescription.text = Fentaza.Dreamscapes.LocalizationWrapper.GetTranslation("Quest/" + quest.questId, true);
        }        
    }
}
