/*
 * Switches screen elements for the game manager and players: score text, a with-key or without-key
 * icon, and the pause and game-over panels. It starts in the no-key state with both panels hidden.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIManagerScript : MonoBehaviour
{
    [Header("UI Score"), Space]
    [SerializeField] private Text scoreText;

    [Header("UI KEY"), Space]
    [SerializeField] private Image withKey;
    [SerializeField] private Image withoutKey;

    [Header("UI GAME OVER"), Space]
    [SerializeField] private Text finalScoreText;
    [SerializeField] private Text bestScoreText;
    [SerializeField] private Image gameOverPanel;
    [SerializeField] private Image scoreImage;
    [SerializeField] private Button pauseButton;

    [Header("UI Pause"), Space]
    [SerializeField] private Image pausePanel;

    private void Start()
    {
        // If either key icon is in the wrong state, both are reset so that only the no-key icon
        // shows.
        if (withKey.IsActive() || !withoutKey.IsActive())
        {
            withKey.gameObject.SetActive(false);
            withoutKey.gameObject.SetActive(true);
        }

        if (gameOverPanel.IsActive())
        {
            gameOverPanel.gameObject.SetActive(false);
        }

        if (pausePanel.IsActive())
        {
            pausePanel.gameObject.SetActive(false);
        }
    }

    public void ReportWithKey()
    {
        withKey.gameObject.SetActive(true);
        withoutKey.gameObject.SetActive(false);
    }

    public void ReportWithoutKey()
    {
        withKey.gameObject.SetActive(false);
        withoutKey.gameObject.SetActive(true);
    }

    public void ReportScore(float score)
    {
        // The cast truncates toward zero, so 12.8 shows as 12.
        scoreText.text = ((int)score).ToString();
    }

    public void ReportFinalScore(float score)
    {
        finalScoreText.text = "S c o r e : " + ((int)score).ToString();
    }

    private void ReportBestScore()
    {
        bestScoreText.text = "B e s t : " + ((int)PlayerPrefs.GetFloat("BestScore")).ToString();
    }

    /// <summary>
    /// Hides the pause button, both key icons and the score image, then shows the panel. The best
    /// score read here is already updated, because GameManagerScript saves it before calling this.
    /// </summary>
    public void ShowMenuGameOver()
    {
        pauseButton.gameObject.SetActive(false);
        withKey.gameObject.SetActive(false);
        withoutKey.gameObject.SetActive(false);
        scoreImage.gameObject.SetActive(false);
        gameOverPanel.gameObject.SetActive(true);
        ReportBestScore();
    }

    /// <summary>
    /// The pause button stays hidden until ShowButtonPause runs after the resume countdown, so
    /// pause cannot be pressed again mid-pause.
    /// </summary>
    public void ShowMenuPause()
    {
        pausePanel.gameObject.SetActive(true);
        pauseButton.gameObject.SetActive(false);
    }

    public void ShowContinueGame()
    {
        pausePanel.gameObject.SetActive(false);
    }

    public void ShowButtonPause()
    {
        pauseButton.gameObject.SetActive(true);
    }
}
