/*
 * Restores the saved sound on/off choice when the main menu starts, shows the matching icon and
 * mutes or unmutes through the audio manager. Clicking the sound button flips and saves that
 * choice, and scene buttons play a click before loading a scene by name.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;

public class MenuMainManager : MonoBehaviour
{
    private bool sound = true;

    [SerializeField]
    private Image soundOn;
    [SerializeField]
    private Image soundOff;
    private string value;

    [SerializeField]
    private AudioManagerScript audioManagerScript;

    void Start()
    {
        // The bool is saved as its ToString text, "True" or "False"; a missing key, or any other
        // text, leaves sound at its initial true.
        value = PlayerPrefs.GetString("Sound", sound.ToString());

        if (value == "True")
        {
            sound = true;
        }

        else if (value == "False")
        {
            sound = false;
        }

        if (sound)
        {
            soundOn.gameObject.SetActive(true);
            soundOff.gameObject.SetActive(false);
            audioManagerScript.MasterSoundOn();
        }
        if (!sound)
        {
            soundOn.gameObject.SetActive(false);
            soundOff.gameObject.SetActive(true);
            audioManagerScript.MasterSoundOff();
        }

    }

    public void SoundClick()
    {
        // The visible icon, not the field, decides the new state, and each branch saves the new
        // value.
        if (soundOn.IsActive())
        {
            sound = false;
            soundOn.gameObject.SetActive(false);
            soundOff.gameObject.SetActive(true);
            audioManagerScript.MasterSoundOff();
            PlayerPrefs.SetString("Sound", sound.ToString());
        }
        else if (soundOn.IsActive() == false)
        {
            sound = true;
            soundOn.gameObject.SetActive(true);
            soundOff.gameObject.SetActive(false);
            audioManagerScript.MasterSoundOn();
            PlayerPrefs.SetString("Sound", sound.ToString());
        }
    }

    public void LoadSceneButton(string sceneName)
    {
        audioManagerScript.ClickSound();
        SceneManager.LoadScene(sceneName);
    }
}
