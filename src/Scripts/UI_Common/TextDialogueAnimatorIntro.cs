/*
 * Gives the same tap-to-skip, tap-to-advance dialogue behaviour, but delegates the typing to a
 * TextTyper component on the same GameObject. ChangeText starts TextTyper with printDelay and sets
 * animating. FinishDialogue then either skips the typing or fires the finished event and, in the
 * "04-Environment" scene, advances the dialogue controller.
 */
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using UnityEngine.Events;
using Fentaza.Dreamscapes;
using Dreamscapes.UI;
using RedBlueGames.Tools.TextTyper;
using UnityEngine.SceneManagement;

public class TextDialogueAnimatorIntro : MonoBehaviour
{
	[SerializeField]
	private float printDelay = 0.1f;

	[HideInInspector]
	public bool animating = false;

	private TextTyper textTyper;

	private string reservedText;
	private int currIndex;

	public Text textDialogue;
	public Button buttonHitArea;

	public UnityEvent eventOnFinishedDialogue;

	// Use optional to allow us to skip binding if none
    // Prevent console error for Optional injection, still prevent multiple not found warning

    [InjectOptional] private ChangeDialogueTextSignal _changeDialogueTextSignal;
    
    [InjectOptional] private DialogueUIController _dialogueController;

    void OnEnable()
    {

    }

    void OnDisable()
    {

    }

	void Awake()
    {
    	// ChangeText and FinishDialogue both call into the TextTyper found on this same
    	// GameObject.
    	textTyper = GetComponent<TextTyper>();
    	
    	if (_changeDialogueTextSignal != null)
        {
            // Subscribe to our signal
            _changeDialogueTextSignal.Listen(ChangeText);
        }

        if (buttonHitArea != null)
        {
            buttonHitArea.onClick.AddListener(FinishDialogue);
        }
    }

    void OnDestroy()
    {
        if (_changeDialogueTextSignal != null)
        {
            // Unsubscribe to our signal
            _changeDialogueTextSignal.Unlisten(ChangeText);
        }

        if (buttonHitArea != null)
        {
            buttonHitArea.onClick.RemoveListener(FinishDialogue);
        }
    }

    /// <summary>
    /// Within this class only this method or a skip clears animating; typing that finishes on its
    /// own does not, so until this is called the next tap skips rather than advances.
    /// </summary>
    public void StopAnimate()
    {
    	animating = false;
    }

	public void ClearText()
	{
		textDialogue.text = string.Empty;
	}

    public void ChangeText(string text)
    {
    	reservedText = text;
    	textDialogue.text = string.Empty;
    	animating = true;

    	textTyper.TypeText(text, printDelay);
    }

    //buttonHitArea
    public void FinishDialogue()
    {
    	// A skip clears animating at once, so the first tap completes the typing and the next tap
    	// fires the finished event.
    	if (animating)
    	{
    		textTyper.Skip();
    		animating = false;
    	}

    	else
    	{
    		eventOnFinishedDialogue.Invoke();

    		if (_dialogueController != null)
            {
                if (SceneManager.GetActiveScene().name == "04-Environment")
                {
                    _dialogueController.ContinueDialogueLine();
                }
            }
    	}
    }
}
