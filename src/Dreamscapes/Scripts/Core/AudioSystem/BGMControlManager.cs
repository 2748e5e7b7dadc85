/*
 * Drives background music and music-side ambient cues for the game. Init applies the saved music
 * on/off state to the mixer, starts an opening track chosen by the player's level, and subscribes
 * to scene load and unload events. On each scene load, the mixer returns to the default snapshot,
 * and then either decoration music or the match-three jingle is chosen by scene name. Game code
 * calls the public Transition and Play methods, most of which go through PlayMusic, which skips a
 * track that is already playing and fades the BGM category in. Init must run before any fade,
 * because fades read the crossfade time from the stored controller.
 */
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using Zenject;

namespace Fentaza.Dreamscapes.Audio {

	public class BGMControlManager : MonoBehaviour
	{
		#region Variables & Properties

		/// <summary>
		/// Set only by Init and read only for musicCrossFadeTime; playback itself goes through
		/// static AudioController calls.
		/// </summary>
		private AudioController audioController;

		[Inject]
		private PlayerLevelProgressSystem playerLevelProgressSystem;

		[Inject]
		private PlayerAudioSettingData playerAudioSettingData;

		[Inject]
		private PlayerAudioSettingDataMutator playerAudioSettingDataMutator;

		[Header( "BGM Status Audio Mixer" )] 
		public AudioMixer gameAudioMixer;

		/// <summary>
		/// Name of the exposed mixer parameter that SetMusic writes one of the two values below
		/// into.
		/// </summary>
		public string musicString = "Music Volume";

		public float musicAudioMixerOnVolume = 0.0f;
		public float musicAudioMixerOffVolume = -80.0f;

		[Header( "Snapshots" )]
		public AudioMixerSnapshot defaultSnapshot;

		public AudioMixerSnapshot resultWinSnapshot;

		/// <summary>
		/// Init plays the first of these when the level value is exactly 1, and the second
		/// otherwise.
		/// </summary>
		[AudioCategoryItemList( "Music" )] public string firstTimePlayAudioItemName;
		[AudioCategoryItemList( "Music" )] public string initialAudioItemName;

		[Header( "BGM Decoration" )]
		[AudioCategoryItemList( "Music" )]
		public string splashAudioItemName;
		[AudioCategoryItemList( "Music" )] public string decorationAudioItemName;

		[Header( "BGM Match Three" )]
		[AudioCategoryItemList( "Music" )]
		public string matchThreeAudioItemName;

		[AudioCategoryItemList( "Music" )] public string jingleMatchThreeAudioItemName;

		[Header( "BGM Sugar Rush" )]
		[AudioCategoryItemList( "Music" )]
		public string sugarRushAudioItemName;

		[AudioCategoryItemList( "Music" )] public string jingleSugarRushAudioItemName;

		[Header( "BGM Win Lose" )]
		[AudioCategoryItemList( "Music" )]
		public string winFanfareAudioItemName;

		[AudioCategoryItemList( "Ambient" )] public string loseContinueAudioItemName;
		[AudioCategoryItemList( "Music" )] public string loseRetryAudioItemName;

		[AudioCategoryItemList( "Music" )] public string quitAudioItemName;

		[Header( "BGM Environment Complete" )]
		[AudioCategoryItemList( "Ambient" )]
		public string dayCompletedAudioItemName;

		[AudioCategoryItemList( "Ambient" )] public string areaRestoredAudioItemName;

		[AudioCategoryItemList( "Ambient" )] public string newDayAudioItemName;

		/// <summary>
		/// Falls back to true with an error log when injection did not supply the settings, so
		/// fades still run and Init turns the mixer on.
		/// </summary>
		public bool IsMusicOn
		{
			get
			{
				if( playerAudioSettingData != null )
				{
					return playerAudioSettingData.isMusicOn.Value;
				}

				Debug.LogError( "Missing BGM Control Manager" );
				return true;
			}
		}

		#endregion


		#region Initialization

		/// <summary>
		/// The opening track is started with AudioController.PlayMusic directly, bypassing the
		/// already-playing check and the fade-in done by the private PlayMusic.
		/// </summary>
		public void Init( AudioController audioController )
		{
			this.audioController = audioController;
			SetMusic( IsMusicOn );

			if( playerLevelProgressSystem.GetLevelValue() == 1 )
			{
				AudioController.PlayMusic( firstTimePlayAudioItemName );
			}
			else
			{
				AudioController.PlayMusic( initialAudioItemName );
			}

			// Scene handling starts only after Init; OnDestroy removes both handlers, because the
			// SceneManager events are static and would otherwise keep calling into a destroyed
			// component.
			SceneManager.sceneLoaded += OnSceneLoaded;
			SceneManager.sceneUnloaded += OnSceneUnloaded;
		}

		private void OnDestroy()
		{
			SceneManager.sceneLoaded -= OnSceneLoaded;
			SceneManager.sceneUnloaded -= OnSceneUnloaded;
		}

		#endregion


		private void OnSceneLoaded( Scene scene, LoadSceneMode loadSceneMode )
		{
			// Each load first returns the mixer to the default snapshot over 0.1 s, which undoes
			// the snapshot set by TransitionToWin.
			if( defaultSnapshot != null )
				defaultSnapshot.TransitionTo(0.1f);

			if( scene.name.Equals( "04-Environment" ) ||
			    scene.name.Equals( "06-Periodic-Challenge-Menu" ) ||
			    scene.name.Equals( "Choose Level" ) )
			{
				TransitionToDecoration();
			}
			else if( SceneLoaderWrapper.IsMatchThreeScene( scene.name ) )
			{
				PlayJingleMatchThreeAudio();
			}
		}

		private void OnSceneUnloaded( Scene scene )
		{
			if( scene.name.Equals( "04-Environment" ) )
			{
			}
			else if( SceneLoaderWrapper.IsMatchThreeScene( scene.name ) )
			{
			}
		}

		#region Mixer Controls

		/// <summary>
		/// Stores the choice through the mutator when it was injected, then switches only the mixer
		/// parameter; tracks keep playing silently while off.
		/// </summary>
		public void SetMusic( bool isOn )
		{
			if( playerAudioSettingDataMutator != null )
			{
				playerAudioSettingDataMutator.SetMusicOn( isOn );
			}

			if( isOn )
			{
				gameAudioMixer.SetFloat( musicString, musicAudioMixerOnVolume );
			}
			else
			{
				gameAudioMixer.SetFloat( musicString, musicAudioMixerOffVolume );
			}
		}
		#endregion
		
		#region BGM Handler

		/// <summary>
		/// Calling a transition for a track that is already playing does nothing, so re-entering
		/// the same scene does not restart its music.
		/// </summary>
		private void PlayMusic( string musicItemID )
		{
			if( !AudioController.IsPlaying( musicItemID ) )
			{
				AudioController.PlayMusic( musicItemID );

				FadeInBGM();
			}
		}

		/// <summary>
		/// By default the BGM category is faded out first so the cue plays on its own;
		/// PlayNewDayAudio passes false to keep the music underneath.
		/// </summary>
		private void PlayAmbient( string musicItemID, bool fadeOutBGM = true )
		{
			if( fadeOutBGM )
			{
				FadeOutCategory( "BGM" );
			}

			AudioController.Play( musicItemID );
		}

		/// <summary>
		/// When music is off no fade is requested, leaving category volumes unchanged while the
		/// mixer keeps them silent.
		/// </summary>
		private void FadeOutCategory( string categoryName )
		{
			if( IsMusicOn )
			{
				AudioController.FadeOutCategory( categoryName, audioController.musicCrossFadeTime );
			}
		}

		private void FadeInCategory( string categoryName )
		{
			if( IsMusicOn )
			{
				AudioController.FadeInCategory( categoryName, audioController.musicCrossFadeTime );
			}
		}

		public void FadeInBGM()
		{
			FadeInCategory( "BGM" );
		}

		/// <summary>
		/// Decoration music is held back while the splash track is still playing.
		/// </summary>
		public void TransitionToDecoration()
		{
			if( AudioController.IsPlaying( splashAudioItemName ) == false )
			{
				PlayMusic( decorationAudioItemName );
			}
		}


		public void PlayJingleMatchThreeAudio()
		{
			PlayMusic( jingleMatchThreeAudioItemName );
		}

		public void TransitionToMatchThree()
		{
			PlayMusic( matchThreeAudioItemName );
		}

		/// <summary>
		/// Starts no new track; it only fades the BGM category back in, for example after
		/// PlayAmbient faded it out.
		/// </summary>
		public void ReplayMatchThree()
		{
			FadeInBGM();
		}

		public void PlayJingleSugarRushAudio()
		{
			PlayMusic( jingleSugarRushAudioItemName );
		}

		public void TransitionToSugarRush()
		{
			PlayMusic( sugarRushAudioItemName );
		}

		/// <summary>
		/// The win snapshot stays active until the next scene load resets it to the default.
		/// </summary>
		public void TransitionToWin()
		{
		    if (resultWinSnapshot != null)
		        resultWinSnapshot.TransitionTo(0.1f);
			PlayMusic( winFanfareAudioItemName );
		}

		public void TransitionToLoseContinue()
		{
			PlayAmbient( loseContinueAudioItemName );
		}

		public void TransitionToLoseRetry()
		{
			PlayMusic( loseRetryAudioItemName );
		}
		#endregion
		
		#region Other Sounds Handlers
		public void PlayQuitAudio()
		{
		}

		public void PlayNewDayAudio()
		{
			PlayAmbient( newDayAudioItemName, false );
		}

		public void PlayDayCompletedAudio()
		{
			PlayAmbient( dayCompletedAudioItemName );
		}

		public void PlayAreaRestoredAudio()
		{
			PlayAmbient( areaRestoredAudioItemName );
		}
		#endregion
	}
}
