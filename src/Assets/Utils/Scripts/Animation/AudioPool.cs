/*
 * Plays child AudioSources in round-robin order, delaying the next one when the previous one is
 * still sounding.
 */
using UnityEngine;

public class AudioPool : MonoBehaviour {

	AudioSource[] audioSources;
	int curr_index = 0;

	public float delayBetweenPlay = 0;
	
	void Awake() {
		audioSources = GetComponentsInChildren<AudioSource>();
	}

	public void PlaySound() {
		// Wraps around: with three sources and curr_index 0, prevIndex is 2.
		int prevIndex = curr_index - 1;
		if(prevIndex < 0) {
			prevIndex = audioSources.Length - 1;
		}

		if(delayBetweenPlay > 0 && audioSources[prevIndex].isPlaying) {
			audioSources[curr_index].PlayDelayed(delayBetweenPlay);
		}
		else {
			audioSources[curr_index].Play();
		}

		curr_index = (curr_index + 1) % audioSources.Length;
	}


}
