/*
 * Draws the dialogue overlay. On an add-dialogue signal it spawns one pooled Spine portrait for
 * each distinct actor. On each update it highlights the speaking actor, and on close it hides the
 * portraits and name plates. It also plays a "new task" popup whenever the dialogue controller
 * reports a task, fading out a popup that is still shown first. actorNameList, actorInstances,
 * actorNameTextList and portraitPositions share one index, so actor i uses slot i and name text i.
 * Every subscription made in Awake is released in OnDestroy.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Spine.Unity;
using Dreamscapes.Dialogue;
using Dreamscapes.Dialogue.Settings;
using Dreamscapes.UI;
using Fentaza.Dreamscapes;
using Fentaza.Dreamscapes.UI;
using AdvancedInspector;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class ViewCanvasDialogue : PrefabBasedMono
{
	[Inject]
	DynamicPoolManager poolManager;

	public List<Text> actorNameTextList;
	[SerializeField]
	List<Transform> portraitPositions;
	[SerializeField]
	[DontAllowSceneObject]
	GameObject actorPrefab;

	/// <summary>
	/// Pooled portraits in the same order as actorNameList; they go back to the pool in
	/// ClearActorPortraits.
	/// </summary>
	List<SkeletonGraphic> actorInstances = new List<SkeletonGraphic>();
	/// <summary>
	/// Distinct actor ids in the order first seen; ResetDialogue, which Awake also calls, replaces
	/// it with an empty list.
	/// </summary>
	List<string> actorNameList;

	public Button skipButton;

	public GameObject newTaskGO;

	[Inject]
	AddDialogueSignal _addDialogueSignal;
	[Inject]
	UpdateDialogueSignal _updateDialogueSignal;
	[Inject]
	CloseDialogueSignal _closeDialogueSignal;

	[Inject]
	DialogueSettings _dialogueSettings;

	[Inject]
	DialogueUIController _dialogueController;

	public override void Reset()
	{
	}

	void Awake()
	{
		_addDialogueSignal.Listen(SetDialogueView);
		_updateDialogueSignal.Listen(UpdateDialogue);
		_closeDialogueSignal.Listen(OnDialogueClosed);
		_dialogueController.onNewTaskShown += OnNewTaskShown;
		skipButton.onClick.AddListener(HandleSkipButton);

		// Cached once because the popup show and hide paths all use them.
		newTaskGOCanvas = newTaskGO.GetComponentInChildren<Canvas>();
		newTaskGOWindowBehaviour = newTaskGO.GetComponentInChildren<UIWindowBehaviour>();

		ResetDialogue();
	}

	void OnDestroy()
	{
		_addDialogueSignal.Unlisten(SetDialogueView);
		_updateDialogueSignal.Unlisten(UpdateDialogue);
		_closeDialogueSignal.Unlisten(OnDialogueClosed);
		_dialogueController.onNewTaskShown -= OnNewTaskShown;
		ClearActorPortraits();
		skipButton.onClick.RemoveListener(HandleSkipButton);
	}

	Color activeColor = new Color(1f, 1f, 1f);
	Color inactiveColor = new Color(.5f, .5f, .5f);

	Vector3 activeScale = new Vector3(1f, 1f, 1f);
	Vector3 inactiveScale = new Vector3(.95f, .95f, 1f);

	float fadeDuration = 0.2f;

	int maxActor = 4;

	int[] flippedPortraitIndex = new int[] { 1, 2 };

	public void UpdateDialogue(string dialogueId, DialogueItem item)
	{
		StartCoroutine(HighlightActiveActor(dialogueId, item));
	}

	void HandleSkipButton()
	{
		_dialogueController.SkipDialogue();
	}

	void SetDialogueView(BookKeepingDialogueData dialogueData)
	{
		// Old portraits go back to the pool, but only ResetDialogue empties actorNameList, so ids
		// already listed keep their slots.
		ClearActorPortraits();

		foreach (string actorId in dialogueData.actorIdList)
		{
			// Duplicate ids are skipped; for example [A, B, A] gives two portraits.
			if (!actorNameList.Exists(x => x == actorId))
			{
				actorNameList.Add(actorId);
			}
		}

		// Going over maxActor is only logged; the loops below still run for every actor.
		if (actorNameList.Count > maxActor)
		{
			Debug.LogWarningFormat("ViewCanvasDialogue: There are {0} actors, exceeding max value which is {1}", actorNameList.Count, maxActor);
		}

		if (actorNameTextList.Count != portraitPositions.Count)
		{
			Debug.LogWarning("ViewCanvasDialogue: size mismatch between actorNameTextList and portraitPositions");
		}

		for (int i = 0; i < actorNameList.Count; i++)
		{
			GameObject go = poolManager.SpawnObject(actorPrefab.gameObject, portraitPositions[i].position);
			go.transform.SetParent(portraitPositions[i]);
			go.transform.localScale = Vector3.one;
			actorInstances.Add(go.GetComponent<SkeletonGraphic>());
		}

		// Second pass, after all portraits exist: sets the localized name and the actor's Spine
		// asset and skin, then rebuilds the skeleton with Initialize(true).
		for (int i = 0; i < actorNameList.Count; i++)
		{
			actorNameTextList[i].text = LocalizationWrapper.GetTranslation("Actors/" + actorNameList[i]);

			SpineStruct spineData = _dialogueSettings.GetActorSpineStruct(actorNameList[i]);
			SkeletonGraphic sg = actorInstances[i];
			sg.skeletonDataAsset = spineData.SkeletonDataAsset;
			sg.initialSkinName = spineData.initialSkinName;
			sg.startingAnimation = "normal";
			sg.Initialize(true);
		}
	}

	void ClearActorPortraits()
	{
		for (int i = 0; i < actorInstances.Count; i++)
		{
			// Each portrait is returned through its DynamicPoolObject component.
			poolManager.DespawnObject(actorInstances[i].GetComponent<DynamicPoolObject>());
		}
		actorInstances.Clear();
	}

	void OnDialogueClosed(string dialogueId, bool isSkipped)
	{
		ResetDialogue();
	}

	Coroutine newTaskCoroutine;
	float newTaskDisplayDuration = 1f;
	private Canvas newTaskGOCanvas;
	private UIWindowBehaviour newTaskGOWindowBehaviour;

	void OnNewTaskShown(string questId)
	{
		//If window is still on, fade it out and schedule new event after fade out animation is finished
		if (newTaskGOCanvas.enabled)
		{
			// Stops a pending hide timer so it cannot hide the new popup right after it appears.
			if (newTaskCoroutine != null)
			{
				StopCoroutine(newTaskCoroutine);
			}

			newTaskGOWindowBehaviour.OnWindowHidden(() =>
			{
				newTaskGOCanvas.enabled = false;
				ShowNewTask();
			});
		}
		else
		{
			ShowNewTask();
		}
	}

	/// <summary>
	/// Enables the canvas; once the show animation ends, it waits newTaskDisplayDuration (1 second)
	/// and then hides it. The stored coroutine lets OnNewTaskShown cancel that wait.
	/// </summary>
	private void ShowNewTask()
	{
		newTaskGOCanvas.enabled = true;
		newTaskGOWindowBehaviour.OnWindowShown(() =>
		{
			newTaskCoroutine = StartCoroutine(
				NewTaskDelayCoroutine(newTaskDisplayDuration,
					(questId) =>
					{
						HideNewTask();
					})
			);
		});
	}

	private void HideNewTask()
	{
		newTaskGOWindowBehaviour.OnWindowHidden(() =>
		{
			newTaskGOCanvas.enabled = false;
		});
	}

	IEnumerator NewTaskDelayCoroutine(float duration, Action<string> delayCallback)
	{
		yield return new WaitForSeconds(duration);
		delayCallback(null);
	}

	/// <summary>
	/// Dims, shrinks and deactivates the portraits, hides the name plates and empties the actor
	/// list; the portraits stay in actorInstances until ClearActorPortraits.
	/// </summary>
	void ResetDialogue()
	{
		foreach (SkeletonGraphic sg in actorInstances)
		{
			sg.color = inactiveColor;
			sg.transform.localScale = inactiveScale;
			sg.gameObject.SetActive(false);
		}

		foreach (Text t in actorNameTextList)
		{
			// The Text's parent is the name plate that is shown or hidden.
			t.transform.parent.gameObject.SetActive(false);
		}

		actorNameList = new List<string>();
	}

	const float ENABLE_INTERACTABLE_DELAY = 0.5f;

	/// <summary>
	/// Runs after end of frame. It plays the speaker's expression animation once on track 0, dims
	/// and shrinks every portrait, then gives the speaker full colour and scale and draws its slot
	/// on top. item.expressionId must name an ActorExpression member, or Enum.Parse throws.
	/// </summary>
	IEnumerator HighlightActiveActor(string dialogueId, DialogueItem item)
	{
		yield return new WaitForEndOfFrame();
		string actorId = item.actorId;
		int actorIdx = actorNameList.IndexOf(actorId);

		// Speakers not among the displayed actors are ignored.
		if (actorIdx < 0)
		{
			yield break;
		}

		string animName = _dialogueSettings.GetActorPortrait(item.actorId, (ActorExpression)(Enum.Parse(typeof(ActorExpression), item.expressionId)));
		actorInstances[actorIdx].AnimationState.SetAnimation(0, animName, false);

		DisableAllActorNameText();

		DeemphasizeAllActors();

		Text activeActorNameText = actorNameTextList[actorIdx];
		SetActiveActorNameText(activeActorNameText, true);

		SkeletonGraphic activeActor = actorInstances[actorIdx];
		SetActorColor(activeActor, activeColor);
		SetActorScale(activeActor, activeScale);
		SetActorTransformAsLastSibling(activeActor);

		yield return null;
	}

	void DisableAllActorNameText()
	{
		for (int i = 0; i < actorNameList.Count; i++)
		{
			SetActiveActorNameText(actorNameTextList[i], false);
		}
	}

	void DeemphasizeAllActors()
	{
		for (int i = 0; i < actorInstances.Count; i++)
		{
			SkeletonGraphic actor = actorInstances[i];
			SetActorColor(actor, inactiveColor);
			SetActorScale(actor, inactiveScale);
		}
	}

	void SetActiveActorNameText(Text actorNameText, bool isActive)
	{
		actorNameText.transform.parent.gameObject.SetActive(isActive);
	}

	void SetActorColor(SkeletonGraphic actor, Color color)
	{
		actor.color = color;
	}

	void SetActorScale(SkeletonGraphic actor, Vector3 scale)
	{
		actor.transform.localScale = scale;
	}

	void SetActorTransformAsLastSibling(SkeletonGraphic actor)
	{
		// The parent slot is moved, not the portrait, so the whole slot draws above its siblings.
		actor.transform.parent.SetAsLastSibling();
	}

	[SerializeField]
	float letterBoxAmount = 0.1f;
	[SerializeField]
	float letterBoxTweenDuration = 0.5f;
}
