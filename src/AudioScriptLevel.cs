/*
 * Keeps the music and sound toggle buttons on a level in step with the musicOn and soundOn
 * preferences. On start, each button shows toggleOn when its preference is 1 and toggleOff
 * otherwise. The two public handlers flip a preference between 1 and 0 and swap the sprite to
 * match. Only the music handler also stops or starts the AudioSource found by the music_tag tag.
 */
using UnityEngine;
using UnityEngine.UI;


public class AudioScriptLevel : MonoBehaviour
{
    public Sprite toggleOn;
    public Sprite toggleOff;

    // Use this for initialization
    void Start()
    {
        Image btnMusicImage = GameObject.Find("btn_music").GetComponent<Image>();
        // A missing key reads as 0, so a button shows off until the value 1 has been stored.
        if (PlayerPrefs.GetInt("musicOn") == 1)
        {
            btnMusicImage.sprite = toggleOn;

        }
        else
        {
            btnMusicImage.sprite = toggleOff;
            
        }
        Image btnSoundImage = GameObject.Find("btn_sound").GetComponent<Image>();
        if (PlayerPrefs.GetInt("soundOn") == 1)
        {
            btnSoundImage.sprite = toggleOn;

        }
        else
        {
            btnSoundImage.sprite = toggleOff;
           
        }
    }
    public void stateChangeMusicOnLevel()
    {
        AudioSource audio = GameObject.FindWithTag("music_tag").GetComponent<AudioSource>();
        Image btnMusicImg = GameObject.Find("btn_music").GetComponent<Image>();

        if (PlayerPrefs.GetInt("musicOn") == 1)
        {
            audio.Stop();
            btnMusicImg.sprite = toggleOff;
            PlayerPrefs.SetInt("musicOn", 0);
        }
        else
        {
            audio.Play();
            btnMusicImg.sprite = toggleOn;
            PlayerPrefs.SetInt("musicOn", 1);
        }


    }
    public void stateChangeSoundOnLevel()
    {
        Image btnSoundImg = GameObject.Find("btn_sound").GetComponent<Image>();

        if (PlayerPrefs.GetInt("soundOn") == 1)
        {
            btnSoundImg.sprite = toggleOff;
            PlayerPrefs.SetInt("soundOn", 0);
        }
        else
        {
            btnSoundImg.sprite = toggleOn;
            PlayerPrefs.SetInt("soundOn", 1);
        }


    }
}
