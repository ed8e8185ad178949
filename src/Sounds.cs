/*
 * Toggles music and sound effects from two UI buttons, swapping each button's sprite and saving
 * the state to PlayerPrefs, where 0 means on and -1 off. isMute reports only the effects flag,
 * which other scripts check before playing clips. Music is muted directly on the AudioSource of
 * Main Camera, or of Music player when no Main Camera exists.
 */
using UnityEngine;
using UnityEngine.UI;
public class Sounds : MonoBehaviour
{
    public Sprite spriteNoMusic;
    public Sprite spriteMusic;
    public Sprite spriteNoSound;
    public Sprite spriteSound;
    public GameObject musicButton;
    public GameObject soundButton;

    GameObject music;

    bool musicActive = true;
    bool sfxActive = true;

    // Start is called before the first frame update
    void Start()
    {
        if (GameObject.Find("Main Camera") == null)
        {
            music = GameObject.Find("Music player");
        }
        else
        {
            music = GameObject.Find("Main Camera");
        }
        // Saved state is restored by setting the flag opposite to the wanted result and then
        // toggling: a stored -1 leaves musicActive true, so clickMusic mutes and stores -1 again,
        // while a stored 0 sets it false so the toggle unmutes and stores 0. With no key nothing
        // runs and both stay on.
        if (PlayerPrefs.HasKey("Music"))
        {
            if (PlayerPrefs.GetInt("Music") == 0)
            {
                musicActive = false;
            }
            clickMusic();
        }

        if (PlayerPrefs.HasKey("SFX"))
        {
            if (PlayerPrefs.GetInt("SFX") == 0)
            {
                sfxActive = false;
            }
            clickSound();
        }
    }

    public void clickMusic()
    {
        if (musicActive)
        {
            musicButton.GetComponent<Image>().sprite = spriteNoMusic;
            music.GetComponent<AudioSource>().mute = true;
            musicActive = false;
            PlayerPrefs.SetInt("Music", -1);
        }
        else
        {
            musicButton.GetComponent<Image>().sprite = spriteMusic;
            music.GetComponent<AudioSource>().mute = false;
            musicActive = true;
            PlayerPrefs.SetInt("Music", 0);
        }
    }

    /// <summary>
    /// Changes only the flag, sprite and saved value; effects go silent because callers check
    /// isMute before playing.
    /// </summary>
    public void clickSound()
    {
        if (sfxActive)
        {
            soundButton.GetComponent<Image>().sprite = spriteNoSound;
            sfxActive = false;
            PlayerPrefs.SetInt("SFX", -1);
        }
        else
        {
            soundButton.GetComponent<Image>().sprite = spriteSound;
            sfxActive = true;
            PlayerPrefs.SetInt("SFX", 0);
        }
    }

    public bool isMute()
    {
        return !sfxActive;
    }
}
