/*
 * Base window that shows and hides by toggling its own GameObject and fires begin and complete
 * delegate callbacks around each change. An optional collision blocker is switched on when showing
 * and off when hiding. Subclasses override Show, Hide or the four step hooks, and the back button
 * hides the window by default.
 */
using UnityEngine;

namespace Vellaro.UI
{
	public class UIWindow : MonoBehaviour, IUiElement, IBackButtonListener
	{
		public delegate void WindowEvent(UIWindow value);

		/* PROPERTIES */

		public WindowEvent OnShowBegins;
		public WindowEvent OnShowComplete;
		public WindowEvent OnHideBegins;
		public WindowEvent OnHideComplete;

		[SerializeField][AdvancedInspector.Group("UIWindow")]
		protected GameObject collisionBlocker;
		[SerializeField][AdvancedInspector.Group("UIWindow")]
		protected bool registerToBackButtonHandle = true;
		[SerializeField][AdvancedInspector.Group("UIWindow")]
		protected bool bringForward = true;

		/* METHODS */
		public virtual void Show()
		{
			// The object is activated before the callbacks fire, and Hide likewise deactivates
			// first, so listeners always see the new active state.
			gameObject.SetActive (true);
			ShowBegins ();

			ShowComplete ();
		}

		public virtual void Hide ()
		{
			gameObject.SetActive (false);
			HideBegins ();

			HideComplete ();
		}


		public void ToggleShow()
		{
			// isActiveAndEnabled is false when this object or a parent is inactive or the
			// component is disabled, so in any of those cases the toggle shows the window.
			if (isActiveAndEnabled) 
			{
				Hide ();
			} 
			else 
			{
				Show ();
			}
		}

		public virtual void OnBackButton(){
			Hide ();
		}

		protected virtual void ShowBegins()
		{
			if (OnShowBegins != null) {
				OnShowBegins (this);
			}

			if (registerToBackButtonHandle) {
			}

			if (bringForward) {
			}

			if (collisionBlocker != null) {
				collisionBlocker.SetActive (true);
			}
		}

		protected virtual void ShowComplete()
		{
			if (OnShowComplete != null) 
			{
				OnShowComplete (this);
			}
		}

		protected virtual void HideBegins()
		{
			if (OnHideBegins != null) {
				OnHideBegins (this);
			}

			if (registerToBackButtonHandle) {
			}
		}

		protected virtual void HideComplete()
		{
			if (OnHideComplete != null) 
			{
				OnHideComplete (this);
			}

			if (collisionBlocker != null) {
				collisionBlocker.SetActive (false);
			}
		}
	}
}
