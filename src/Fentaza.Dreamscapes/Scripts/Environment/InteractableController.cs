/*
 * Routes EasyTouch gestures in the environment to tap handlers and to the decorate flow.
 * Initialize replaces any existing EasyTouch with a freshly configured one. Activate and
 * Deactivate add and remove four static event handlers. DecorateTrigger picks the gesture that
 * decorates: a simple or double tap calls Decorate at once, and a long tap shows a fill bar that
 * calls Decorate when its tween completes. Decorate needs an active quest state that may be
 * redecorated and a quest whose goal is Decorate, then switches to the Decorate state.
 */
#region

using System;
using Dreamscapes.Quest;
using HedgehogTeam.EasyTouch;
using Vellaro.Extension;
using UnityEngine;
using Zenject;

#endregion

namespace Fentaza.Dreamscapes.Environment
{
	public class InteractableController : IInitializable, IActivatable, IDeactivatable
	{
		[Inject] private           EnvironmentStateHandler stateHandler;
		[Inject] private           BookKeepingDecorationData decorationData;
		[Inject] private           DecorationsManager decorationsManager;
		[Inject] private           global::Fentaza.Dreamscapes.Environment.UI.NewDecorateFillBar decorateFillBar;
		[Inject] private           QuestDatabase questDatabase;
		private readonly DataSettings dataSettings;

		public InteractableController(DataSettings dataSettings) { this.dataSettings = dataSettings; }

		public void Initialize() { InitializeEasyTouch(); }

		public void Activate()
		{
			// These are static events, so a missed Deactivate keeps this instance receiving
			// gestures.
			EasyTouch.On_SimpleTap     += OnSimpleTap;
			EasyTouch.On_LongTapStart  += OnLongTapStart;
			EasyTouch.On_LongTapEnd    += OnLongTapEnd;
			EasyTouch.On_DoubleTap += OnDoubleTap;
		}

		public void Deactivate()
		{
			EasyTouch.On_SimpleTap     -= OnSimpleTap;
			EasyTouch.On_LongTapStart  -= OnLongTapStart;
			EasyTouch.On_LongTapEnd    -= OnLongTapEnd;
			EasyTouch.On_DoubleTap -= OnDoubleTap;
		}

		private void Decorate(DecorationObject decorationObject)
		{
			if (decorationObject == null)
			{ return; }

			if (decorationObject.ActiveQuestState == null)
			{ return; }

			if (!decorationsManager.CanRedecorate(decorationObject.ActiveQuestState))
			{
				Debug.LogWarning("Can't redecorate, quest not yet finished");
				return;
			}

			var questModel = questDatabase.GetQuestModel(decorationObject.ActiveQuestState.QuestId);
			if (questModel.Goal != global::Dreamscapes.Quest.Quest.GoalType.Decorate)
			{ return; }

			// Passes false as the extra argument, unlike the quest-driven path, which passes true.
			stateHandler.ChangeState(EnvironmentStates.Decorate, decorationObject.ActiveQuestState.QuestId, false);
		}

		private void ShowCircularUI(DecorationObject decorationObject)
		{
			if (decorationObject == null)
			{
				Debug.Log("ShowCircularUI fail, decorationObject == null");
				return;
			}

			if (decorationObject.ActiveQuestState == null)
			{ return; }

			if (!decorationsManager.CanRedecorate(decorationObject.ActiveQuestState))
			{
				Debug.LogWarning("Can't redecorate, quest not yet finished");
				return;
			}
			
			decorateFillBar.Activate(true);
			Vector2 pos;
			pos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
			// Offsets are fractions of screen size: XDistance 0.1 on a 1080-pixel-wide screen
			// gives 108 for ByX.
			pos = pos
			      .ByX(dataSettings.LongTapCircleSettings.XDistance * Screen.width)
			      .ByY(dataSettings.LongTapCircleSettings.YDistance * Screen.height);
			decorateFillBar.SetPosition(pos);
			
			// After LongTapHoldTime seconds the completion callback hides the bar and runs the
			// same checks as a tap.
			decorateFillBar.TweenSlider(dataSettings.GestureSettings.LongTapHoldTime, () =>
			{
				decorateFillBar.Activate(false);
				Decorate(decorationObject);
			});
		}

		private void InitializeEasyTouch()
		{
			var easyTouch = UnityEngine.Object.FindObjectOfType<EasyTouch>();
			// Destroy takes effect at the end of the frame, so the old object lingers briefly
			// beside the new one.
			if (easyTouch != null) { UnityEngine.Object.Destroy(easyTouch.gameObject); }

			var easyTouchObject = new GameObject("EasyTouch");
			easyTouch                       = easyTouchObject.AddComponent<EasyTouch>();
			easyTouch.enable2D              = true;
			// Only 2D picking is configured, so only colliders on ValidLayers set pickedObject.
			easyTouch.pickableLayers2D      = dataSettings.GestureSettings.ValidLayers;
			easyTouch.doubleTapDetection    = EasyTouch.DoubleTapDetection.ByTime;
			easyTouch.StationaryTolerance   = dataSettings.GestureSettings.StationaryTolerance;
			easyTouch.doubleTapTime         = dataSettings.GestureSettings.DoubleTapDetectionTime;
			easyTouch.longTapTime           = dataSettings.GestureSettings.LongTapDetectionTime;
		}

		private void OnSimpleTap(Gesture gesture)
		{
			if (Debug.isDebugBuild)
			{ Debug.Log("On Simple Tap"); }

			if (gesture.pickedObject == null)
			{ return; }

			// Tap handlers run whatever the decorate trigger is; only the decorate step depends on
			// it.
			var handlers = gesture.pickedObject.GetComponents<ISimpleTapHandler>();
			foreach (var handler in handlers)
			{ handler.OnSimpleTap(gesture); }
			
			if (dataSettings.DecorateTrigger != Trigger.SimpleTap)
			{ return; }

			// GetComponentInParent lets a tap on a child collider reach the DecorationObject above
			// it.
			var decorationObject = gesture.pickedObject.GetComponentInParent<DecorationObject>();
			Decorate(decorationObject);
		}

		private void OnLongTapStart(Gesture gesture)
		{
			if (dataSettings.DecorateTrigger != Trigger.LongTap)
			{ return; }

			if (gesture.pickedObject == null)
			{
				Debug.Log("OnLongTapStart Fail, gesture.pickedObject == null");
				return;
			}

			Debug.Log("OnLongTapStart Success");
			var decorationObject = gesture.pickedObject.GetComponentInParent<DecorationObject>();
			ShowCircularUI(decorationObject);
		}

		private void OnLongTapEnd(Gesture gesture)
		{
			if (dataSettings.DecorateTrigger != Trigger.LongTap)
			{ return; }

			if (gesture.pickedObject == null)
			{ return; }

			decorateFillBar.Activate(false);
		}

		private void OnDoubleTap(Gesture gesture)
		{
			if (dataSettings.DecorateTrigger != Trigger.DoubleTap)
			{ return; }

			if (gesture.pickedObject == null)
			{ return; }

			var decorationObject = gesture.pickedObject.GetComponentInParent<DecorationObject>();
			Decorate(decorationObject);
		}

		[Serializable]
		public class DataSettings
		{
			[SerializeField] private Trigger              decorateTrigger;
			[SerializeField] private GestureSettings      gestureSettings;
			[SerializeField] private LongTapCircleSettings longTapCircleSettings;

			public Trigger DecorateTrigger => decorateTrigger;
			public GestureSettings GestureSettings => gestureSettings;
			public LongTapCircleSettings LongTapCircleSettings => longTapCircleSettings;
		}

		public enum Trigger
		{
			/// <summary>
			/// None matches no gesture handler, so gestures never start decorating.
			/// </summary>
			None,
			SimpleTap,
			LongTap,
			DoubleTap
		}

		[Serializable]
		public class LongTapCircleSettings
		{
			/// <summary>
			/// Range -0.5 to 0.5 allows up to half a screen in either direction.
			/// </summary>
			[Tooltip("Based on Screen Width")]
			[AdvancedInspector.Group("Distance")]
			[AdvancedInspector.Descriptor(Name = "X")]
			[AdvancedInspector.RangeValue(-0.5f, 0.5f)]
			public float XDistance;

			[Tooltip("Based on Screen Height")]
			[AdvancedInspector.Group("Distance")]
			[AdvancedInspector.Descriptor(Name = "Y")]
			[AdvancedInspector.RangeValue(-0.5f, 0.5f)]
			public float YDistance;
		}

		[Serializable]
		public class GestureSettings
		{
			public LayerMask ValidLayers;
			/// <summary>
			/// With these defaults a long tap starts after about 0.25s and decorates after 1s more
			/// of holding, about 1.25s in all.
			/// </summary>
			public float StationaryTolerance = 15f;
			public float DoubleTapDetectionTime = 0.3f;
			public float LongTapDetectionTime = 0.25f;
			public float LongTapHoldTime = 1f;
		}
	}
}
