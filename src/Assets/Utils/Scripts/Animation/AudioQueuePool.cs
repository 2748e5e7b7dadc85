/*
 * Plays a clip on the first idle child AudioSource, skipping it when an earlier busy source holds
 * the same clip and repeats are off; plays nothing if every source is busy.
 */
using UnityEngine;

public class AudioQueuePool : MonoBehaviour {

	AudioSource[] audioSources;
	
	void Awake() {
		audioSources = GetComponentsInChildren<AudioSource>();
	}

	public void Play(AudioClip audioClip, bool playSameAudio = false) {
		int i = 0;
		int iMax = audioSources.Length;
		for(; i < iMax; i ++) {
			if(audioSources[i].isPlaying == false) {
				audioSources[i].clip = audioClip;
				break;
			}
			else if(playSameAudio == false && audioSources[i].clip.Equals(audioClip)) {
				return;
			}
		}

		if(i < iMax) {
			audioSources[i].Play();
		}
	}
}
