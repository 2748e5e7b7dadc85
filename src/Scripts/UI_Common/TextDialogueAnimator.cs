/*
 * Reveals a dialogue line into a Text a few characters per frame. One tap either completes the
 * line or, once the line is complete, advances. ChangeText, called directly or through the
 * optional signal, stores the line and restarts the AnimateText coroutine. FinishDialogue, wired
 * to the hit-area button, checks the shared animating flag to choose between skipping and firing
 * the finished event.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using UnityEngine.Events;
using Fentaza.Dreamscapes;
using Dreamscapes.UI;
using UnityEngine.SceneManagement;

public class TextDialogueAnimator : MonoBehaviour
{
	[Header("Custom Settings")]
	public float letterCharacterPerTick = 20.0f;

	[HideInInspector]
	public bool animating = false;

	/// <summary>
	/// Handle of the running reveal so ChangeText and FinishDialogue can stop it.
	/// </summary>
	private Coroutine coroutineTextDialogue = null;
	private string reservedText;
	/// <summary>
	/// Fractional count of revealed characters; a float lets slow rates accumulate across frames
	/// until a whole character is reached.
	/// </summary>
	private float currIndex;

	public Text textDialogue;
	public Button buttonHitArea;

	public UnityEvent eventOnFinishedDialogue;

	// Use optional to allow us to skip binding if none
    // Prevent console error for Optional injection, still prevent multiple not found warning

    [InjectOptional] private ChangeDialogueTextSignal _changeDialogueTextSignal;
    
    [InjectOptional] private DialogueUIController _dialogueController;

    private bool isDelayingFinishDialogue = false;
    private const float DELAY_FINISH_DIALOGUE = 0.3f;

    void OnEnable()
    {

    }

    void OnDisable()
    {

    }

	void Awake()
    {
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

	public void ClearText()
	{
		textDialogue.text = string.Empty;
	}

    public void ChangeText(string text)
    {
    	reservedText = text;

    	// Temporair Hack
    	if (animating)
    	{
    		// Stops the previous reveal so two coroutines never write to the same Text.
    		StopCoroutine(coroutineTextDialogue);
    	}

    	textDialogue.text = string.Empty;
		coroutineTextDialogue = StartCoroutine(AnimateText());
    }

    //buttonHitArea
    public void FinishDialogue()
    {
    	// While revealing, a tap shows the whole line. animating stays true for
    	// DELAY_FINISH_DIALOGUE seconds afterwards, so a second tap inside that 0.3 s window lands
    	// in this branch again instead of firing the finished event.
    	if (animating)
    	{
    		StopCoroutine(coroutineTextDialogue);    		
    		textDialogue.text = reservedText;

    		// Prevent double click
    		if (!isDelayingFinishDialogue)
    		{
    			StartCoroutine(HackDelayFinishDialogue());
    		}
    	}

    	else
    	{
    		eventOnFinishedDialogue.Invoke();

    		if (_dialogueController != null)
            {
                // The dialogue controller is advanced only in the scene named "04-Environment";
                // elsewhere only the UnityEvent fires.
                if (SceneManager.GetActiveScene().name == "04-Environment")
                {
                    _dialogueController.ContinueDialogueLine();
                }
            }
    	}
    }

    IEnumerator HackDelayFinishDialogue()
    {
    	isDelayingFinishDialogue = true;
		yield return new WaitForSeconds( DELAY_FINISH_DIALOGUE );
		isDelayingFinishDialogue = false;
		
		animating = false;
    }



    IEnumerator AnimateText()
	{
		animating = true;

		currIndex = 0;

		// An empty line skips the loop and finishes at once with animating false.
		while ( currIndex < reservedText.Length )
		{
			// At 20 characters per second and 60 fps each frame adds about 0.33, so a new
			// character appears roughly every third frame and a 40-character line takes about two
			// seconds.
			currIndex += (Time.deltaTime * letterCharacterPerTick);
			// Clamping keeps Substring within the string's length on the last frame.
			if ( currIndex > reservedText.Length )
			{
				currIndex = reservedText.Length;
			}

			textDialogue.text = reservedText.Substring(0, (int)currIndex);

			yield return null;
		}

		textDialogue.text = reservedText;
		animating = false;
	}

}
