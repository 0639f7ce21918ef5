/*
 * Runs a vertically scrolling round. It spawns 80-unit background tiles ahead of the camera target
 * and destroys the oldest, turns the target's height into score, raises difficulty at score
 * thresholds, and ends the round when its player counter reaches zero. Pause, countdown resume and
 * game over all push the pause or stop state to every player and to the camera target, and update
 * the screen through UIManagerScript. Tiles sit in activeTiles in spawn order, so the first entry
 * is the lowest.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameManagerScript : MonoBehaviour
{
    [Header("Tiles"), Space]
    [SerializeField] private GameObject tileNonePrefab;
    [SerializeField] private GameObject[] tileNormalPrefabs;
    [SerializeField] private GameObject[] tileKeyPrefabs;
    [SerializeField] private GameObject[] tileLifePrefabs;
    [SerializeField] private Transform backGroundTransform;
    
    [Header("Other Stuff"), Space]
    [SerializeField] private GameObject countDown;
    [SerializeField] private UIManagerScript uiManagerScript;
    [SerializeField] private CamaraFollowScript camaraFollowScript;
    [SerializeField] private AudioManagerScript audioManagerScript;

    private Transform camaraFollowTransform;
    private GameObject[] players;

    private float spawnY = -80f;
    private float safeZone = 160f;
    private float tileLength = 80f;
    private int amnTileOnScreen = 3;
    /// <summary>
    /// Counts living players. It starts at 4 and is only decremented, so GameOver runs once four
    /// ReportDeadPlayer calls have arrived.
    /// </summary>
    private int numberOfPlayer = 4;

    private float score;
    private int lastPrefabIndex = 0;

    private List<GameObject> activeTiles;

    private float distance;
    private float difficultyLevel = 1f;
    private float maxDifficultyLevel = 92f;
    private float scoreToNextLevel = 10f;

    private bool gameOver;
    private bool pause;

    private void Start()
    {
        activeTiles = new List<GameObject>();
        camaraFollowTransform = GameObject.FindGameObjectWithTag("CamaraFollow").transform;

        if (countDown.activeInHierarchy)
        {
            countDown.SetActive(false);
        }

        // The first two tiles use the empty prefab, so the round starts on clear ground, and the
        // third is a random normal tile. After this loop tiles sit at -80, 0 and 80, and spawnY is
        // 160.
        for (int i = 0; i < amnTileOnScreen; i++)
        {
            if (i >= 2)
            {
                SpawnNormalTile();
            }
            else
            {
                SpawnNormalTile(0);
            }
        }
    }

    private void Update()
    {
        if (!gameOver && !pause)
        {
            // With spawnY at 160, this fires once the target passes y = 80 (80 - 160 > 160 - 240).
            // A tile is placed at 160 and the one at -80 is removed, so three tiles stay live.
            if (camaraFollowTransform.position.y - safeZone > spawnY - (amnTileOnScreen * tileLength))
            {
                // Random.value lies in [0, 1]: about a quarter of rolls give a key tile, a quarter
                // a life tile and half a normal tile.
                float random = Random.value;
                if (random >= 0.5f && random <= 0.75f)
                {
                    SpawnKeyTile();
                }
                else if (random > 0.75f)
                {
                    SpawnLifeTile();
                }
                else
                {
                    SpawnNormalTile();
                }
                DeleteTile();
            }

            players = GameObject.FindGameObjectsWithTag("Player");

            // At most one level is gained per frame, even if the score passes several thresholds
            // at once.
            if (score >= scoreToNextLevel)
            {
                DifficultyUp();
            }

            if (numberOfPlayer <= 0)
            {
                GameOver();
            }
        }
    }

    private void FixedUpdate()
    {
        if (!gameOver && !pause)
        {
            // Score is height divided by 5, so at y = 400 it reads 80.
            score = camaraFollowTransform.position.y / 5f;
            uiManagerScript.ReportScore(score);
        }
    }

    /// <summary>
    /// Spawn Normal Tile can take -1 that tile is normal or 0 that tile none
    /// </summary>
    /// <param name="prefabIndex"></param>

    private void SpawnNormalTile(int prefabIndex = -1)
    {
        GameObject tile;
        if (prefabIndex == -1)
        {
            tile = Instantiate(tileNormalPrefabs[RandomPrefabIndex(tileNormalPrefabs.Length)]);
        }
        else
        {
            tile = Instantiate(tileNonePrefab);
        }
        tile.transform.SetParent(backGroundTransform);
        tile.transform.position = Vector2.up * spawnY;
        spawnY += tileLength;
        activeTiles.Add(tile);
    }

    private void SpawnKeyTile()
    {
        GameObject tile = Instantiate(tileKeyPrefabs[RandomPrefabIndex(tileKeyPrefabs.Length)]);
        tile.transform.SetParent(backGroundTransform);
        tile.transform.position = Vector2.up * spawnY;
        spawnY += tileLength;
        activeTiles.Add(tile);
    }

    private void SpawnLifeTile()
    {
        GameObject tile = Instantiate(tileLifePrefabs[RandomPrefabIndex(tileLifePrefabs.Length)]);
        tile.transform.SetParent(backGroundTransform);
        tile.transform.position = Vector2.up * spawnY;
        spawnY += tileLength;
        activeTiles.Add(tile);
    }

    private void DeleteTile()
    {
        Destroy(activeTiles[0]);
        activeTiles.RemoveAt(0);
    }

    /// <summary>
    /// Never repeats the previous pick when there is more than one choice. lastPrefabIndex is
    /// shared by all three tile arrays, so the comparison is against the last tile of any kind.
    /// </summary>
    private int RandomPrefabIndex(int numberOfLength)
    {
        if (numberOfLength <= 1)
        {
            return 0;
        }

        int random = lastPrefabIndex;
        while (random == lastPrefabIndex)
        {
            random = Random.Range(0, numberOfLength);
        }

        lastPrefabIndex = random;
        return random;
    }

    private void DifficultyUp()
    {
        if (difficultyLevel == maxDifficultyLevel)
        {
            return;
        }
        // Thresholds run 10, 35, 60 and so on. The camera target and each player then get their
        // base speed plus the new level.
        scoreToNextLevel += 25f;
        difficultyLevel++;

        camaraFollowScript.SetSpeed(difficultyLevel);

        for (int i = 0; i < players.Length; i++)
        {
            players[i].gameObject.GetComponent<PlayerScript>().SetSpeed(difficultyLevel);
        }
    }

    public void ReportDeadPlayer()
    {
        numberOfPlayer--;
    }

    public void Pause()
    {
        audioManagerScript.ClickSound();
        pause = true;
        PauseGame();
    }

    private void PauseGame()
    {
        players = GameObject.FindGameObjectsWithTag("Player");
        for (int i = 0; i < players.Length; i++)
        {
            players[i].gameObject.GetComponent<PlayerScript>().GetPause(pause);
        }
        camaraFollowTransform.gameObject.GetComponent<CamaraFollowScript>().GetPause(pause);
        uiManagerScript.ShowMenuPause();
    }

    public void Continue()
    {
        audioManagerScript.ClickSound();
        uiManagerScript.ShowContinueGame();
        countDown.SetActive(true);
        // The countdown stays visible for 4.5 seconds before ContinueGame clears the pause. Until
        // then Update and scoring stay stopped.
        Invoke("ContinueGame", 4.5f);
    }

    private void ContinueGame()
    {
        countDown.SetActive(false);
        uiManagerScript.ShowButtonPause();
        pause = false;
        players = GameObject.FindGameObjectsWithTag("Player");
        for (int i = 0; i < players.Length; i++)
        {
            players[i].gameObject.GetComponent<PlayerScript>().GetPause(pause);
        }
        camaraFollowTransform.gameObject.GetComponent<CamaraFollowScript>().GetPause(pause);
    }

    /// <summary>
    /// Setting gameOver first keeps Update from calling this again. The best score is saved before
    /// ShowMenuGameOver reads it back for display, and PlayerPrefs returns 0 when nothing is stored
    /// yet.
    /// </summary>
    private void GameOver()
    {
        gameOver = true;
        uiManagerScript.ReportFinalScore(score);
        if (PlayerPrefs.GetFloat("BestScore") < score)
        {
            PlayerPrefs.SetFloat("BestScore", score);
        }
        uiManagerScript.ShowMenuGameOver();
        camaraFollowTransform.gameObject.GetComponent<CamaraFollowScript>().StopMoving();
    }

    public void Restart()
    {
        audioManagerScript.ClickSound();
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

    public void Menu(string sceneName)
    {
        audioManagerScript.ClickSound();
        SceneManager.LoadScene(sceneName);
    }
}
