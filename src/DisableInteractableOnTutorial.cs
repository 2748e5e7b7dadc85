/*
 * Keeps the attached Selectable non-interactable until the tutorial has ended. Start applies the
 * recorded tutorial-end flag and then listens for the tutorial-end signal, which turns interaction
 * on. The listener is removed on destroy.
 */
using UnityEngine;
using UnityEngine.UI;
using Fentaza.Dreamscapes;
using Zenject;

public class DisableInteractableOnTutorial : MonoBehaviour
{
    [Inject]
    private TutorialEndSignal _tutorialEndSignal;

    [Inject]
    private BookKeepingMatchThreeData bookKeepingMatchThreeData;

    private Selectable interactable;

    private void Awake()
    {
        interactable = GetComponent<Selectable>();
    }

    private void Start()
    {
        interactable.interactable = bookKeepingMatchThreeData.tutorialEnd;

        _tutorialEndSignal.Listen(OnTutorialEnd);
    }

    private void OnDestroy()
    {
        _tutorialEndSignal.Unlisten(OnTutorialEnd);
    }

    private void OnTutorialEnd()
    {
        // Only enables interaction; nothing here turns it off again after the tutorial ends.
        interactable.interactable = true;
    }
}
