/*
 * Plays the click sound only when the saved soundOn preference is 1.
 */
using UnityEngine;

public class SoundOnClick : MonoBehaviour {

	public AudioSource clickSound;
	
	public void onClickSound() {
		// An unset key reads as 0, so no sound plays.
		if (PlayerPrefs.GetInt ("soundOn") == 1) {
			clickSound.Play();
		}
	}

}
