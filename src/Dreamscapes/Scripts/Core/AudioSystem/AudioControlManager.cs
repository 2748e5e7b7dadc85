// The app-wide audio holder: one persistent object with the music, sound-effect and UI audio managers.
using UnityEngine;

namespace Fentaza.Dreamscapes.Audio
{
	public class AudioControlManager : Singleton<AudioControlManager>
	{
		public AudioController audioController;
		public BGMControlManager bgmManager;
		public SFXControlManager sfxManager;
		public UIAudioControlManager uiAudioManager;

		/// <summary>
		/// Fills each manager left empty in the inspector, first from this object or its children,
		/// otherwise by adding a new component here.
		/// </summary>
		private void Awake()
		{
			if( bgmManager == null ) bgmManager = GetComponentInChildren<BGMControlManager>() ?? gameObject.AddComponent<BGMControlManager>();
			if( sfxManager == null ) sfxManager = GetComponentInChildren<SFXControlManager>() ?? gameObject.AddComponent<SFXControlManager>();
			if( uiAudioManager == null ) uiAudioManager = GetComponentInChildren<UIAudioControlManager>() ?? gameObject.AddComponent<UIAudioControlManager>();
		}

		/// <summary>
		/// Hands audioController to all three managers. Awake fills only the managers, so
		/// audioController must already be assigned when this runs.
		/// </summary>
		public void Init()
		{
			bgmManager.Init( audioController );
			sfxManager.Init( audioController );
			uiAudioManager.Init( audioController );
		}
	}
}
