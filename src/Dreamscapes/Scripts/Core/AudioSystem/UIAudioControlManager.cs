/*
 * Plays interface sounds. Button sounds are looked up by ButtonSoundType in an inspector list, and
 * a single play-on effect is played by item name. Arbitrary clips are registered into the UI
 * category under their own name on first use. Init only stores the controller, since every
 * playback call uses the static AudioController methods.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Fentaza.Dreamscapes.Audio {

	public class UIAudioControlManager : MonoBehaviour
	{
		#region Variables & Properties
		private const string UI_CATEGORY_NAME = "UI";
		
		private AudioController audioController;

		[Header( "UI Sound" )]
		[SerializeField]
		private List<UIAudioItemData> uiAudioItemDataList;

		[SerializeField]
		[AudioCategoryItemList( "UI" )]
		private string audioItemPlayOnEffect;
		#endregion


		#region Initialization
		public void Init( AudioController audioController )
		{
			this.audioController = audioController;
		}
		#endregion


		#region UI Handler

		private void PlayUISound( string audioItemName )
		{
			AudioController.Play( audioItemName );
		}

		/// <summary>
		/// Find returns the first entry whose type matches, so a duplicate type uses the earliest
		/// entry; with no match, no sound is played.
		/// </summary>
		public void PlayClickButtonSound( ButtonSoundType buttonSoundType )
		{
			var tempUIData = uiAudioItemDataList.Find( x => x.buttonSoundType.Equals( buttonSoundType ) );

			if( tempUIData != null )
			{
				PlayUISound( tempUIData.audioItemUIName );
			}
		}

		public void PlayClickButtonSound()
		{
			PlayClickButtonSound( ButtonSoundType.NORMAL_BUTTON );
		}

		public void PlayOpenMenuSound()
		{
			PlayClickButtonSound( ButtonSoundType.OPEN_WINDOW );
		}

		public void PlayCloseMenuSound()
		{
			PlayClickButtonSound( ButtonSoundType.CLOSE_BUTTON );
		}

		/// <summary>
		/// Toggles reuse the normal button sound.
		/// </summary>
		public void PlayToggleButtonSound()
		{
			PlayClickButtonSound( ButtonSoundType.NORMAL_BUTTON );
		}

		public void PlayHammerButtonSound()
		{
			PlayClickButtonSound( ButtonSoundType.HAMMER_BUTTON );
		}

		public void PlayConfirmDecorationButtonSound()
		{
			PlayClickButtonSound( ButtonSoundType.CONFIRM_DECORATION_BUTTON );
		}

		public void PlayAudioPlayOnEffect()
		{
			PlayUISound( audioItemPlayOnEffect );
		}

		public void PlayUIClip( AudioClip audioClip )
		{
			var tempCategory = AudioController.GetCategory( UI_CATEGORY_NAME );
			Debug.Log( "Test UI CLip CLIP" );
			PlayEffectForCategory( audioClip, tempCategory );
		}

		/// <summary>
		/// A linear search by name decides whether the clip is already an item; if it is absent, it
		/// is added under the clip's name, so two clips with the same name share one item. It is
		/// then played only if not already playing, so overlapping calls do not stack.
		/// </summary>
		private void PlayEffectForCategory( AudioClip audioClip, AudioCategory category )
		{
			AudioItem[] tempAudioItems = category.AudioItems;
			int tempTotalClip = tempAudioItems.Length;

			string tempClipName = audioClip.name;

			bool tempIsDoesExist = false;
			for( int i = 0; i < tempTotalClip; i++ )
			{
				if( tempAudioItems[i].Name.Equals( tempClipName ) )
				{
					tempIsDoesExist = true;
					break;
				}
			}

			if( !tempIsDoesExist )
			{
				AudioController.AddToCategory( category, audioClip, tempClipName );
			}

			if( !AudioController.IsPlaying( tempClipName ) )
			{
				AudioController.Play( tempClipName );
			}
		}
		#endregion
	}
}
