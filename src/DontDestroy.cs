/*
 * Sets musicOn to 1 when it has no value, plays this object's AudioSource if music is on, and
 * keeps the object across scene loads.
 */
using UnityEngine;

public class DontDestroy : MonoBehaviour {

	// Use this for initialization
	void Awake () {
	    if(!PlayerPrefs.HasKey("musicOn"))
        {
            PlayerPrefs.SetInt("musicOn", 1);
        }
        AudioSource audio = GetComponent<AudioSource>();
        if(PlayerPrefs.GetInt("musicOn") == 1)
        {
            audio.Play();

        }
        DontDestroyOnLoad(gameObject);
	}
}
