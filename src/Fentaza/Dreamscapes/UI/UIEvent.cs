/*
 * Turns UI requests into Zenject signals, so callers need only this component and not each signal.
 * Each public method fires one matching signal, except a change to Modal state, which also needs a
 * modal id. Every frame it also polls the Escape key and fires the back-button signal, with a
 * short realtime throttle between presses.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using Zenject;

namespace Fentaza.Dreamscapes.UI
{
	public class UIEvent : MonoBehaviour
	{
		[Inject] ChangeStateSignal _changeStateSignal;
		[Inject] ChangeWindowSignal _changeWindowSignal;
		[Inject] ChangeTabSignal _changeTabSignal;
		[Inject] SetModalSignal _setModalSignal;
		[Inject] SetMainCanvasVisibilitySignal _setMainCanvasVisibilitySignal;
		[Inject] PlayerBackButtonSignal _playerBackButtonSignal;
		[Inject] ShowModalSignal _showModalSignal;
		[Inject] CloseModalSignal _closeModalSignal;
		[Inject] ShowUISignal _showUISignal;
		[Inject] HideUISignal _hideUISignal;

		/// <summary>
		/// Gate for the back button: false while BackButtonCoroutine waits out the throttle, set
		/// true in Awake so the first press works.
		/// </summary>
		bool isBackButtonReady;
		/// <summary>
		/// Waited with WaitForSecondsRealtime, so the throttle still elapses when Time.timeScale is
		/// zero.
		/// </summary>
		float backButtonThrottleSeconds = 0.2f;
		
		void Awake()
		{
			isBackButtonReady = true;
		}

		void Update()
		{
			ListenBackButtonEvent();
		}

		/// <summary>
		/// For Modal, a modalStruct whose modalId is null or empty logs an error and fires nothing.
		/// The default argument is a default struct, so its modalId is null. Otherwise the state
		/// signal fires before the modal signal.
		/// </summary>
		public void TriggerChangeActiveState(EnumButtonBehavior buttonBehavior, EnumState state = EnumState.None, ModalStruct modalStruct = new ModalStruct())
		{
			if(state.Equals(EnumState.Modal))
			{
				if(string.IsNullOrEmpty(modalStruct.modalId))
				{
					Debug.LogError("UI Event: parameter \"modalStruct\" is required to go to Modal State");
				}
				else
				{
					_changeStateSignal.Fire(buttonBehavior, state);

					_setModalSignal.Fire(modalStruct);
				}
			}
			else
			{
				_changeStateSignal.Fire(buttonBehavior, state);
			}
		}

		/// <summary>
		/// Show Modal only, do not change state
		/// </summary>
		public void ShowModal(EnumState state)
		{
			_showModalSignal.Fire(state);
		}

		/// <summary>
		/// Close current modal
		/// </summary>
		public void CloseModal()
		{
			_closeModalSignal.Fire();
		}

		public void TriggerChangeActiveWindow(bool shouldAffectInteractable)
		{
			_changeWindowSignal.Fire(shouldAffectInteractable);
		}

		public void ShowUIOnly(EnumState targetState)
		{
			_showUISignal.Fire(targetState);
		}

		public void HideUIOnly(EnumState targetState)
		{
			_hideUISignal.Fire(targetState);
		}

		public void TriggerChangeActiveTab(UITabBehaviour tabBehavior)
		{
			_changeTabSignal.Fire(tabBehavior);
		}

		public void TriggerSetMainCanvasVsibility(bool isVisible)
		{
			_setMainCanvasVisibilitySignal.Fire(isVisible);
		}

		private void ListenBackButtonEvent()
		{
			// GetKeyUp is true only on the release frame, and the ready flag drops further
			// releases until the throttle ends.
			if(Input.GetKeyUp(KeyCode.Escape) && isBackButtonReady)
			{
				StartCoroutine(BackButtonCoroutine());
			}
		}

		private IEnumerator BackButtonCoroutine()
		{
			isBackButtonReady = false;
			_playerBackButtonSignal.Fire();
			yield return new WaitForSecondsRealtime(backButtonThrottleSeconds);
			isBackButtonReady = true;
		}
	}
}
