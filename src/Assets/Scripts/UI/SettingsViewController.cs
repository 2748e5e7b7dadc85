/*
 * Runs the settings screen. It shows the primary user id and the app version, and keeps the
 * connected and disconnected Facebook panels in step with TTAuth's login state. Each button is
 * routed to a signal, a UI state change, a support email or the clipboard. Everything is wired in
 * OnEnable and unwired in OnDisable, including the handlers on TTAuth's static login and logout
 * events.
 */
using UnityEngine;
using UnityEngine.UI;
using Fentaza.Dreamscapes.UI;
using Zenject;
using Fentaza.Auth;
using Fentaza.Dreamscapes;

namespace Fentaza.Dreamscapes.UI
{
	public class SettingsViewController : PrefabBasedMono
	{
		#region Injects

		[Inject]
		UIEvent uiEvent;
		[Inject]
		AppStoreServices appStoreServices;
		[Inject]
		ChangeStateSignal changeStateSignal;
		[Inject]
		GlobalSignal.LoginFacebookSignal loginFacebookSignal;

		#endregion Injects

		#region Unity Fields

		public Text textUserId;
		public Text textVersion;
		public Button copyUserIDButton;
		public Button rateUsButton;
		public Button helpSupportButton;
		public Button changeLanguageButton;
		public Button creditsButton;
		public Button facebookButton;
		public Image facebookPanelConnected;
		public Image facebookPanelDisconnected;

		#endregion Unity Fields

		#region PrefabBasedMono implementation

		public override void Reset ()
		{

		}
			
		#endregion PrefabBasedMono implementation

		#region Unity lifecycle

		void OnEnable () {
			RefreshText ();

			TTAuth.OnLoginE += HandleOnFacebookLoggedIn;
			TTAuth.OnLogoutE += HandleOnFacebookLoggedOut;

			// The login and logout events report only later changes, so the panels are set once
			// here from the current state.
			if (TTAuth.Instance.IsFacebookLoggedIn)
				HandleOnFacebookLoggedIn ();
			else
				HandleOnFacebookLoggedOut ();

			facebookButton.onClick.AddListener (HandleOnLoginFacebookClicked);
			copyUserIDButton.onClick.AddListener (HandleOnCopyUserIdButtonClicked);
			rateUsButton.onClick.AddListener (HandleOnRateButtonClicked);
			helpSupportButton.onClick.AddListener (HandleOnHelpSupportButtonClicked);
			changeLanguageButton.onClick.AddListener (HandleOnChangeLanguageButtonClicked);
			creditsButton.onClick.AddListener (HandleOnCreditsButtonClicked);
		}

		void OnDisable () {
			// Static events keep references to this object's handlers. They must be removed here,
			// or a disabled or destroyed screen would keep reacting to logins and logouts.
			TTAuth.OnLoginE -= HandleOnFacebookLoggedIn;
			TTAuth.OnLogoutE -= HandleOnFacebookLoggedOut;

			facebookButton.onClick.RemoveListener (HandleOnLoginFacebookClicked);
			copyUserIDButton.onClick.RemoveListener (HandleOnCopyUserIdButtonClicked);
			rateUsButton.onClick.RemoveListener (HandleOnRateButtonClicked);
			helpSupportButton.onClick.RemoveListener (HandleOnHelpSupportButtonClicked);
			changeLanguageButton.onClick.RemoveListener (HandleOnChangeLanguageButtonClicked);
			creditsButton.onClick.RemoveListener (HandleOnCreditsButtonClicked);
		}

		#endregion Unity lifecycle

		#region Unity callbacks

		void HandleOnCopyUserIdButtonClicked ()
		{
			// Copies the text currently shown, which RefreshText fills from PrimaryUserId in
			// OnEnable and after each login or logout.
			UniClipboard.SetText(textUserId.text);
		}

        void HandleOnFacebookLoggedIn ()
        {
            // Uses the live login flag instead of assuming a login happened, so the two panels are
            // set to opposite states.
            facebookPanelConnected.gameObject.SetActive (TTAuth.Instance.IsFacebookLoggedIn);
            facebookPanelDisconnected.gameObject.SetActive (!TTAuth.Instance.IsFacebookLoggedIn);
            RefreshText ();
        }

        void HandleOnFacebookLoggedOut ()
        {
            facebookPanelConnected.gameObject.SetActive (false);
            facebookPanelDisconnected.gameObject.SetActive (true);
            RefreshText ();
        }

        public System.Action OnLoginClicked;

		void HandleOnLoginFacebookClicked ()
		{
			// Only fires the login signal; whatever handles the signal performs the login. The
			// panels then update through TTAuth.OnLoginE.
			loginFacebookSignal.Fire ();
		}

		void HandleOnRateButtonClicked ()
		{
			uiEvent.TriggerChangeActiveState (EnumButtonBehavior.GoToState, EnumState.MainMenu_RateUs, default(ModalStruct));
		}

		void HandleOnHelpSupportButtonClicked ()
		{
			EmailHelpSupport.SendSupportEmail ();
		}

		void HandleOnChangeLanguageButtonClicked ()
		{
			uiEvent.TriggerChangeActiveState (EnumButtonBehavior.GoToState, EnumState.ChangeLanguage, default(ModalStruct));
		}

		void HandleOnCreditsButtonClicked ()
		{
			uiEvent.TriggerChangeActiveState (EnumButtonBehavior.GoToState, EnumState.MainMenu_Credits, default(ModalStruct));
		}
		#endregion Unity callbacks

		#region Logics

		void RefreshText ()
		{
			textUserId.text = TTAuth.Instance.PrimaryUserId;
			// Prefixes the application version with "v"; for example, version 1.4.0 shows as
			// "v1.4.0".
			textVersion.text = string.Format ("v{0}", Application.version);
		}

		#endregion Logics
	}
}
