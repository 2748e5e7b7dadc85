/*
 * Handles sound effects. It mirrors the music manager's on/off mixer switch for the SFX parameter,
 * and plays fixed tile-mechanic items by name. Clip-based methods go through
 * PlayEffectForCategory, which registers a clip in its named category the first time it is seen.
 * That method then returns the item to play, or null when onlyPlayOne is set and the clip is
 * already playing. Callers then adjust per-item options such as MinTimeBetweenPlayCalls and play
 * the item by its name.
 */
using UnityEngine;
using UnityEngine.Audio;
using Zenject;

namespace Fentaza.Dreamscapes.Audio {
	public class SFXControlManager : MonoBehaviour
	{
		#region Variables & Properties
		/// <summary>
		/// Categories are fetched with AudioController.GetCategory using these exact names.
		/// </summary>
		private const string environmentCategoryName = "Environment";
		private const string explosionCategoryName = "Match Three Explosion";
		private const string tileDecorationCategoryName = "Match Three Tile Decoration";
		private const string voiceOverCategoryName = "VO";

		private AudioController audioController;

		[Inject]
		private PlayerAudioSettingData playerAudioSettingData;

		[Inject]
		private PlayerAudioSettingDataMutator playerAudioSettingDataMutator;

		[Header( "BGM Status Audio Mixer" )] public AudioMixer gameAudioMixer;

		public string sfxString = "SFX Volume";

		public float sfxAudioMixerOnVolume = 0.0f;
		public float sfxAudioMixerOffVolume = -80.0f;

		[Header( "Tile Mechanic Sound" )]
		[SerializeField]
		[AudioCategoryItemList( "Match Three Tile" )]
		private string audioItemSwapSound1;
		[SerializeField]
		[AudioCategoryItemList( "Match Three Tile" )]
		private string audioItemSwapSound2;
		[SerializeField]
		[AudioCategoryItemList( "Match Three Tile" )]
		private string audioItemReshuffle;
		[SerializeField]
		[AudioCategoryItemList( "Match Three Tile" )]
		private string audioItemReshuffleMove;
		[SerializeField]
		[AudioCategoryItemList( "Match Three Tile" )]
		private string audioItemTileSelected;
		[AudioCategoryItemList( "Match Three Tile Drop" )]
		[SerializeField]
		private string audioItemTileDrop;


		/// <summary>
		/// Same fallback as the music flag: an error log and true when the settings were not
		/// injected.
		/// </summary>
		public bool IsSFXOn
		{
			get
			{
				if( playerAudioSettingData != null )
				{
					return playerAudioSettingData.isSfxOn.Value;
				}

				Debug.LogError( "Missing SFX Control Manager" );
				return true;
			}
		}
		#endregion


		#region Initialization

		public void Init( AudioController audioController )
		{
			this.audioController = audioController;
			SetSFX( IsSFXOn );
		}
		#endregion


		#region Mixer Controls
		/// <summary>
		/// Saves the choice when the mutator is present, then writes the on or off value into the
		/// parameter named by sfxString.
		/// </summary>
		public void SetSFX( bool isOn )
		{
			if( playerAudioSettingDataMutator != null )
			{
				playerAudioSettingDataMutator.SetSFXOn( isOn );
			}

			if( isOn )
			{
				gameAudioMixer.SetFloat( sfxString, sfxAudioMixerOnVolume );
			}
			else
			{
				gameAudioMixer.SetFloat( sfxString, sfxAudioMixerOffVolume );
			}
		}
		#endregion
		
		#region SFX Handler

		public void PlaySFX( string itemID )
		{
			AudioController.Play( itemID );
		}

		public void PlaySwapSound( bool swapBack = false )
		{
			if( !swapBack )
			{
				PlaySFX( audioItemSwapSound1 );
			}
			else
			{
				PlaySFX( audioItemSwapSound2 );
			}
		}

		public void PlayTileSelectedSound()
		{
			PlaySFX( audioItemTileSelected );
		}

		public void PlayReshuffleSound()
		{
			PlaySFX( audioItemReshuffle );
		}

		public void PlayReshuffleMoveSound()
		{
			PlaySFX( audioItemReshuffleMove );
		}

		/// <summary>
		/// Issues one Play per count; for example, dropCount 3 makes three calls in the same frame,
		/// and 0 or a negative count plays nothing.
		/// </summary>
		public void PlayDropSound( int dropCount = 1 )
		{
			for( int i = 0; i < dropCount; i++ )
			{
				PlaySFX( audioItemTileDrop );
			}
		}

		public void PlayExplosionEffect( AudioClip audioClip )
		{
			var tempCategory = AudioController.GetCategory( explosionCategoryName );
			var tempAudioItem = PlayEffectForCategory( audioClip, tempCategory );

			if( tempAudioItem != null )
			{
				AudioController.Play( tempAudioItem.Name );
			}
		}

		/// <summary>
		/// MinTimeBetweenPlayCalls is set on the shared item, so the value persists for later
		/// calls, including calls through the first overload.
		/// </summary>
		public void PlayExplosionEffect( AudioClip audioClip, float minTimeBetweenPlay, bool onlyPlayOne = true )
		{
			var tempCategory = AudioController.GetCategory( explosionCategoryName );
			var tempAudioItem = PlayEffectForCategory( audioClip, tempCategory, onlyPlayOne );

			if( tempAudioItem != null )
			{
				tempAudioItem.MinTimeBetweenPlayCalls = minTimeBetweenPlay;

				AudioController.Play( tempAudioItem.Name );
			}
		}

		public void PlayTileDecorationEffect( AudioClip audioClip, bool onlyPlayOne = true, bool loop = false )
		{
			var tempCategory = AudioController.GetCategory( tileDecorationCategoryName );
			var tempAudioItem = PlayEffectForCategory( audioClip, tempCategory, onlyPlayOne, loop );

			if( tempAudioItem != null )
			{
				AudioController.Play( tempAudioItem.Name );
			}
		}

		public void PlayVOEffect( AudioClip audioClip, bool onlyPlayOne = true, bool loop = false )
		{
			var tempCategory = AudioController.GetCategory( voiceOverCategoryName );
			var tempAudioItem = PlayEffectForCategory( audioClip, tempCategory, onlyPlayOne, loop );

			if( tempAudioItem != null )
			{
				AudioController.Play( tempAudioItem.Name );
			}
		}

		/// <summary>
		/// onlyPlayOne is false so copies can overlap, and the throttle is reset to 0 so repeated
		/// calls are not dropped.
		/// </summary>
		public void PlayEnvironmentEffect( AudioClip audioClip, float volume = 1.0f, bool loop = true )
		{
			var tempCategory = AudioController.GetCategory( environmentCategoryName );
			var tempAudioItem = PlayEffectForCategory( audioClip, tempCategory, false, loop );

			if( tempAudioItem != null )
			{
				tempAudioItem.MinTimeBetweenPlayCalls = 0.0f;
				AudioController.Play( tempAudioItem.Name, volume );
			}
		}

		/// <summary>
		/// Same as the overload above, but playback is attached under the given parent transform.
		/// </summary>
		public void PlayEnvironmentEffect( AudioClip audioClip, Transform parent, float volume = 1.0f, bool loop = true )
		{
			var tempCategory = AudioController.GetCategory( environmentCategoryName );
			var tempAudioItem = PlayEffectForCategory( audioClip, tempCategory, false, loop );

			if( tempAudioItem != null )
			{
				tempAudioItem.MinTimeBetweenPlayCalls = 0.0f;
				AudioController.Play( tempAudioItem.Name, parent, volume );
			}
		}

		/// <summary>
		/// Same again, but played at a fixed world position with no parent.
		/// </summary>
		public void PlayEnvironmentEffect( AudioClip audioClip, Vector3 worldPos, float volume = 1.0f, bool loop = true )
		{
			var tempCategory = AudioController.GetCategory( environmentCategoryName );
			var tempAudioItem = PlayEffectForCategory( audioClip, tempCategory, false, loop );

			if( tempAudioItem != null )
			{
				tempAudioItem.MinTimeBetweenPlayCalls = 0.0f;
				AudioController.Play( tempAudioItem.Name, worldPos, null, volume );
			}
		}

		/// <summary>
		/// Loop mode is applied only when the item is newly created; on later calls the loop
		/// argument has no effect, and the existing item is fetched by name through GetAudioItem.
		/// </summary>
		private AudioItem PlayEffectForCategory( AudioClip audioClip, AudioCategory category, bool onlyPlayOne = true, bool loop = false )
		{
			AudioItem[] tempAudioItems = category.AudioItems;
			int tempTotalClip = tempAudioItems.Length;

			string tempClipName = audioClip.name;

			bool tempIsDoesExist = false;
			int i;
			for( i = 0; i < tempTotalClip; i++ )
			{
				if( tempAudioItems[i].Name.Equals( tempClipName ) )
				{
					tempIsDoesExist = true;
					break;
				}
			}

			AudioItem tempAudioItem = null;

			if( !tempIsDoesExist )
			{
				tempAudioItem = AudioController.AddToCategory( category, audioClip, tempClipName );

				if( loop )
				{
					tempAudioItem.Loop = AudioItem.LoopMode.LoopSubitem;
				}
				else
				{
					tempAudioItem.Loop = AudioItem.LoopMode.DoNotLoop;
				}

				return tempAudioItem;
			}

			// For example, a second call while the first copy still plays returns null, and the
			// caller skips playing; with onlyPlayOne false, the item is returned anyway.
			if( onlyPlayOne )
			{
				if( AudioController.IsPlaying( tempClipName ) )
				{
					return null;
				}
			}

			tempAudioItem = AudioController.GetAudioItem( tempClipName );

			return tempAudioItem;
		}

		public void StopSFX( string id )
		{
			AudioController.Stop( id );
		}

		/// <summary>
		/// Stops by the clip's name, which is the name PlayEffectForCategory registers clips under.
		/// </summary>
		public void StopAudioClip( AudioClip clip )
		{
			if( AudioController.IsPlaying( clip.name ) )
			{
				AudioController.Stop( clip.name );
			}
		}
		#endregion
	}
}
