/*
 * Stage selection menu where the chosen stage lives only in the label text. ChangeStage toggles
 * that text and the matching background between beach and ship, and the play button loads the
 * scene matching the current text.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class MenuSelectionManager : MonoBehaviour
{
    [SerializeField] private Text textStage;
    [SerializeField] private GameObject backGroundBeach;
    [SerializeField] private GameObject backGroundShip;
    [SerializeField] private AudioManagerScript audioManagerScript;

    private void Start()
    {
        // Without a stage label these defaults are skipped, but ChangeStage and
        // LoadGamePlaySceneButton still read the label, so they need it assigned.
        if (textStage != null)
        {
             textStage.text = "B e a c h";
             backGroundBeach.SetActive(true);
             backGroundShip.SetActive(false);
        }
    }

    public void ChangeStage()
    {
        audioManagerScript.ClickSound();
        if (textStage.text.Contains("S h i p"))
        {
            backGroundBeach.SetActive(true);
            backGroundShip.SetActive(false);
            textStage.text = "B e a c h";
        }
        else if (textStage.text.Contains("B e a c h"))
        {
            backGroundShip.SetActive(true);
            backGroundBeach.SetActive(false);
            textStage.text = "S h i p";
        }
    }

    public void LoadGamePlaySceneButton()
    {
        audioManagerScript.ClickSound();
        // If the text matches neither stage, no scene loads, though the click still sounds.
        if (textStage.text.Contains("S h i p"))
        {
            SceneManager.LoadScene("GamePlay Ship");
        }
        else if (textStage.text.Contains("B e a c h"))
        {
            SceneManager.LoadScene("GamePlay Beach");
        }
    }

    public void LoadSceneButton(string sceneName)
    {
        audioManagerScript.ClickSound();
        SceneManager.LoadScene(sceneName);
    }
}
