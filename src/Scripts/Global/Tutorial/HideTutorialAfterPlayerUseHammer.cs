/*
 * Hides the tutorial step canvas whenever the booster-used signal fires, for any booster type; it
 * subscribes in Start and unsubscribes in OnDestroy.
 */
using UnityEngine;
using Zenject;
using Fentaza.Dreamscapes.GlobalSignal;

public class HideTutorialAfterPlayerUseHammer : MonoBehaviour
{
	[Inject]
	InGameBoosterUsedSignal shovelUsedSignal;

	[Inject(Optional = true)]
	CanvasTutorialStep _canvasTutorialStep;

	// Use this for initialization
	void Start()
	{
		shovelUsedSignal.Listen(HandleOnShovelUsed);
	}
	

	void OnDestroy()
	{
		shovelUsedSignal.Unlisten(HandleOnShovelUsed);
	}

	void HandleOnShovelUsed(BoosterType booster)
	{
		_canvasTutorialStep.HideTutorial();
	}
}
