/*
 * Drives the game end to end through Host.Execute, the same command path as the console, and
 * checks the scene by the names, tags, texts and sprites of objects in Runtime.Objects. Each test
 * gets a fresh instance. The constructor points PlayerPrefs at a new temporary file, unmutes the
 * listener, captures console output and loads Menu Main, and Dispose deletes that file. Sound is
 * checked through the "sound: NAME" lines the stub AudioSource writes; Output reads and clears
 * them, so each check sees only lines written since the last read. Time passes only through `wait`
 * and `hit`, in frames of 0.02 s.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The engine stand-in keeps the scene, PlayerPrefs and the listener volume in static state.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each job of ../shared/JOBS.md driven through the host's scene builders and commands.
/// </summary>
public class JobTests : IDisposable
{
    private readonly StringWriter output = new StringWriter();

    public JobTests()
    {
        // GetTempFileName creates an empty file, so every key starts unset and the game sees its
        // defaults.
        PlayerPrefs.FilePath = Path.GetTempFileName();
        // The volume is static, and an earlier test may have left it muted.
        AudioListener.volume = 1f;
        Console.SetOut(output);
        // Loads Menu Main and runs one frame, so its Start has run before the first command.
        Host.Start();
    }

    public void Dispose()
    {
        File.Delete(PlayerPrefs.FilePath);
    }

    [Fact]
    public void J1_SoundToggleIsRememberedAcrossStarts()
    {
        // SoundClick mutes, so the click of the button that follows prints nothing.
        Run("call MenuMainManager SoundClick", "call MenuMainManager LoadSceneButton Menu Selection");
        Assert.True(Shown("SoundOff") && !Shown("SoundOn"));
        Assert.Equal(0f, AudioListener.volume);
        Assert.Equal("False", PlayerPrefs.GetString("Sound", ""));
        Assert.DoesNotContain("sound:", Output());

        // Setting the volume back to 1 first shows that the mute after this Start comes from the
        // saved "False", not from leftover static state.
        AudioListener.volume = 1f;
        Host.Start();
        Assert.True(Shown("SoundOff") && !Shown("SoundOn"));
        Assert.Equal(0f, AudioListener.volume);
        Run("call MenuMainManager SoundClick");
        Assert.True(Shown("SoundOn") && !Shown("SoundOff"));
        Assert.Equal(1f, AudioListener.volume);
        Assert.Equal("True", PlayerPrefs.GetString("Sound", ""));
    }

    [Fact]
    public void SoundStaysOnUnlessTheSavedSettingIsFalse()
    {
        // Any saved value other than "False" leaves the sound on, and "off" is such a value.
        PlayerPrefs.SetString("Sound", "off");
        Host.Start();
        Assert.True(Shown("SoundOn") && !Shown("SoundOff"));
        Assert.Equal(1f, AudioListener.volume);
    }

    [Fact]
    public void J2_MenuButtonsLoadTheNamedSceneNextFrame()
    {
        Run("call MenuMainManager LoadSceneButton Menu Selection");
        // The click sounds at once, but the scene only changes at the next Frame, which `wait
        // 0.02` runs.
        Assert.Equal("sound: click", Output().Trim());
        Assert.Equal("Menu Main", Runtime.SceneName);
        Run("wait 0.02");
        Assert.Equal("Menu Selection", Runtime.SceneName);
        // Split with a count of 4 keeps "Menu Main" together as one argument for LoadSceneButton.
        Run("call MenuSelectionManager LoadSceneButton Menu Main", "wait 0.02");
        Assert.Equal("Menu Main", Runtime.SceneName);
    }

    [Fact]
    public void J3_StageChoiceSwitchesLabelBackgroundAndPlayedScene()
    {
        Run("call MenuMainManager LoadSceneButton Menu Selection", "wait 0.02");
        Assert.Equal("B e a c h", Text("TextStage"));
        Assert.True(Shown("BackGroundBeach") && !Shown("BackGroundShip"));
        Run("call MenuSelectionManager ChangeStage");
        Assert.Equal("S h i p", Text("TextStage"));
        Assert.True(Shown("BackGroundShip") && !Shown("BackGroundBeach"));
        Run("call MenuSelectionManager ChangeStage");
        Assert.Equal("B e a c h", Text("TextStage"));
        Assert.True(Shown("BackGroundBeach") && !Shown("BackGroundShip"));
        Run("call MenuSelectionManager ChangeStage", "call MenuSelectionManager LoadGamePlaySceneButton", "wait 0.02");
        Assert.Equal("GamePlay Ship", Runtime.SceneName);
        Assert.Contains("sound: click", Output());
    }

    [Fact]
    public void J4_RunnersClimbWithCameraScoreAndThreeTiles()
    {
        Play();
        // Tiles reads the second word of each "Tile ..." name, so "Tile Normal 1" counts as
        // "Normal".
        Assert.Equal(new[] { "None", "None", "Normal" }, Tiles());
        Assert.All(Climbers(), o => Assert.Equal(8f, Speed(o)));
        Assert.Equal(0.625f, Camera.main.aspect);
        Run("wait 20");
        var follow = Find("CamaraFollow");
        var camera = Find("Main Camera").transform.position.y;
        Assert.True(follow.transform.position.y > 150f);
        Assert.All(Climbers(), o => Assert.Equal(follow.transform.position.y, o.transform.position.y));
        // The camera must sit one frame behind the follow body: the follow's y less its speed
        // times 0.02. The score is that height in whole fives; a camera at 163.4 gives (int)32.68,
        // which is 32.
        Assert.Equal(follow.transform.position.y - Speed(follow) * Runtime.Step, camera, 3);
        Assert.Equal(((int)(camera / 5f)).ToString(), Text("Score"));
        Assert.Equal(3, Tiles().Length);
        Assert.Equal("Normal", Tiles()[0]);
    }

    [Fact]
    public void J5_DifficultyRaisesFollowAndPlayerSpeed()
    {
        Play();
        // Speed is 10 after 7 s, and 11 after 20 s in all.
        Run("wait 7");
        Assert.All(Climbers(), o => Assert.Equal(10f, Speed(o)));
        Run("wait 13");
        Assert.All(Climbers(), o => Assert.Equal(11f, Speed(o)));
    }

    [Fact]
    public void DifficultyStopsAtLevel92()
    {
        Play();
        // After 330 s the score must pass 2285, and every climber's speed must have stopped at
        // 100.
        Run("wait 330");
        Assert.True(int.Parse(Text("Score")) > 2260 + 25);
        Assert.All(Climbers(), o => Assert.Equal(100f, Speed(o)));
    }

    [Fact]
    public void J6_JumpIgnoresHitsInTheAirAndLandsOnTheObstacleLayer()
    {
        Play();
        // This hit comes one frame after the jump, while the player is in the air, so health stays
        // full. The later `wait 1` lets the JumpEnd scheduled 1 s after the jump fire.
        Run("call Player1 Jump", "hit Player1 Barrel");
        Assert.Equal("jump", Find("Player1").GetComponent<Animator>().trigger);
        Assert.Equal("life2", Sprite("Health1"));
        Run("wait 1", "hit Player1 Barrel");
        Assert.Equal("life1", Sprite("Health1"));

        // Traced from the jump: the hit frame ends at 0.62 s and its exit is due at 1.12 s.
        // JumpEnd fires at 1.0 s, inside `wait 0.4`, while the barrel still overlaps. Health is
        // kept and the layer becomes Obstacle until the exit, which `wait 0.5` passes.
        Run("call Player1 Jump", "wait 0.6", "hit Player1 Barrel", "wait 0.4");
        Assert.Equal("jump", Find("Player1").GetComponent<Animator>().trigger);
        Assert.Equal("life1", Sprite("Health1"));
        Assert.Equal("Obstacle", Find("Player1").GetComponent<Renderer>().sortingLayerName);
        Run("wait 0.5");
        Assert.Equal("Player", Find("Player1").GetComponent<Renderer>().sortingLayerName);
    }

    [Fact]
    public void J7_ObstaclesHurtAndPickupsHealOrShareTheKey()
    {
        Play();
        // The prefab itself is not in Runtime.Objects, so Find("Barrel") gets the copy placed by
        // `hit`.
        Run("hit Player1 Barrel");
        Assert.Equal("life1", Sprite("Health1"));
        Assert.Equal("sound: collision", Output().Trim());
        Assert.Equal("destroy", Find("Barrel").GetComponent<Animator>().trigger);
        // Poison costs one sprite step; Bomb costs two, from life2 to life0.
        Run("hit Player2 Poison", "hit Player3 Bomb");
        Assert.Equal("life1", Sprite("Health2"));
        Assert.Equal("life0", Sprite("Health3"));
        Assert.Equal("sound: explosion", Output().Trim());
        Run("hit Player1 Rum");
        Assert.Equal("life2", Sprite("Health1"));
        Assert.False(Shown("Rum"));

        // Player2 picks up the key and the UI shows it. Player4 then opens the chest, which uses
        // the key, keeps its health and sets the chest's coin trigger.
        Run("hit Player2 Key");
        Assert.True(Shown("WithKey") && !Shown("WithoutKey"));
        Run("hit Player4 Chest");
        Assert.Equal("life2", Sprite("Health4"));
        Assert.Equal("coin", Find("Chest").GetComponent<Animator>().trigger);
        Assert.True(Shown("WithoutKey") && !Shown("WithKey"));
        Assert.Equal("sound: coin", Output().Trim());
        // Without the key the chest hurts. The extra frame lets pending zero-delay removals run
        // before the check that no Poison or Bomb copy is left.
        Run("hit Player1 Chest", "wait 0.02");
        Assert.Equal("life1", Sprite("Health1"));
        Assert.Equal("sound: collision", Output().Trim());
        Assert.Null(Find("Poison") ?? Find("Bomb"));
    }

    [Fact]
    public void HealthStaysWithinItsSpritesAndTheDeadStayDead()
    {
        Play();
        // Rum at full health stays at life2. Barrel plus Bomb stop at life0 rather than going
        // below it, and a later Rum does not revive the player.
        Run("hit Player1 Rum");
        Assert.Equal("life2", Sprite("Health1"));
        Run("hit Player1 Barrel", "hit Player1 Bomb");
        Assert.Equal("life0", Sprite("Health1"));
        Assert.Equal("die", Find("Player1").GetComponent<Animator>().trigger);
        Run("hit Player1 Rum");
        Assert.Equal("life0", Sprite("Health1"));
    }

    [Fact]
    public void J8_FourDeathsEndTheGameAndSaveTheBestScore()
    {
        Play();
        // The bombs come 5 s in, so the score is no longer 0.
        Run("wait 5", "hit Player1 Bomb", "hit Player2 Bomb", "hit Player3 Bomb", "hit Player4 Bomb");
        Assert.Equal("die", Find("Player4").GetComponent<Animator>().trigger);
        // The dead Player1 leaves Runtime.Objects between 1.4 s and 1.5 s after the hits. This
        // Find also sees inactive objects, so null means removed, not only hidden.
        Run("wait 1.4");
        Assert.NotNull(Find("Player1"));
        Run("wait 0.1");
        Assert.Null(Find("Player1"));

        var score = Text("Score");
        Assert.NotEqual("0", score);
        Assert.Equal("S c o r e : " + score, Text("FinalScore"));
        Assert.Equal("B e s t : " + score, Text("BestScore"));
        // The best score is saved as a float; its integer part must equal the shown score.
        Assert.Equal(score, ((int)PlayerPrefs.GetFloat("BestScore")).ToString());
        Assert.True(Shown("GameOverPanel") && Shown("BestScore"));
        Assert.False(Shown("ScoreImage") || Shown("PauseButton") || Shown("WithKey") || Shown("WithoutKey"));
        Assert.Equal(0f, Speed(Find("CamaraFollow")));
    }

    [Fact]
    public void GameOverCountsEachDeathOnceAndKeepsAHigherBest()
    {
        PlayerPrefs.SetFloat("BestScore", 500f);
        Play();
        // Bombing Player1 twice counts as one death, so three deaths leave the game running.
        Run("wait 5", "hit Player1 Bomb", "hit Player1 Bomb", "hit Player2 Bomb", "hit Player3 Bomb", "wait 0.1");
        Assert.False(Shown("GameOverPanel"));
        Run("hit Player4 Bomb", "wait 0.1");
        Assert.True(Shown("GameOverPanel"));
        // The run's score after 5 s stays under the saved 500, so 500 is kept.
        Assert.Equal("B e s t : 500", Text("BestScore"));
        Assert.Equal(500f, PlayerPrefs.GetFloat("BestScore"));
    }

    [Fact]
    public void J9_PauseHoldsEveryoneUntilTheCountdownEnds()
    {
        Play();
        Run("wait 1", "call GameManager Pause");
        Assert.Contains("sound: click", Output());
        Assert.True(Shown("PausePanel") && !Shown("PauseButton"));
        var y = Find("Player1").transform.position.y;
        var score = Text("Score");
        Run("wait 2", "call GameManager Continue");
        Assert.True(Shown("CountDown") && !Shown("PausePanel"));
        // Nothing moves and the score holds for 4.48 s after Continue. After 4.52 s every climber
        // has moved, so the countdown ends between the two.
        Run("wait 4.48");
        Assert.All(Climbers(), o => Assert.Equal(y, o.transform.position.y));
        Assert.Equal(score, Text("Score"));
        Run("wait 0.04");
        Assert.All(Climbers(), o => Assert.True(o.transform.position.y > y));
        Assert.True(Shown("PauseButton") && !Shown("CountDown"));
    }

    [Fact]
    public void J10_RestartReloadsTheStageAndMenuLeavesIt()
    {
        Play();
        // The stage reloads with its score back at "0".
        Run("wait 3", "call GameManager Restart", "wait 0.02");
        Assert.Equal("GamePlay Beach", Runtime.SceneName);
        Assert.Equal("0", Text("Score"));
        // Calls GameManager.Menu with "Menu Main" as its argument.
        Run("call GameManager Menu Menu Main", "wait 0.02");
        Assert.Equal("Menu Main", Runtime.SceneName);
    }

    /// <summary>
    /// Nothing is caught here, unlike in Host.Main, so a failing command fails the test.
    /// </summary>
    private static void Run(params string[] lines)
    {
        foreach (var line in lines)
        {
            Host.Execute(line);
        }
    }

    /// <summary>Opens the Beach stage the way a player does: from the selection menu.</summary>
    private void Play()
    {
        // Each scene load takes effect at the next frame, hence one `wait 0.02` after each button.
        Run("call MenuMainManager LoadSceneButton Menu Selection", "wait 0.02", "call MenuSelectionManager LoadGamePlaySceneButton", "wait 0.02");
        Assert.Equal("GamePlay Beach", Runtime.SceneName);
        // Discards the click lines so tests start with empty output.
        Output();
    }

    private string Output()
    {
        var text = output.ToString();
        output.GetStringBuilder().Clear();
        return text;
    }

    private static GameObject Find(string name)
    {
        // Unlike Host.Find, this includes inactive objects and returns null when nothing matches.
        return Runtime.Objects.FirstOrDefault(o => o.name == name);
    }

    private static bool Shown(string name)
    {
        // A missing object counts as not shown.
        return Find(name)?.activeInHierarchy == true;
    }

    private static string Text(string name)
    {
        // Throws NullReferenceException when the object is missing.
        return Find(name).GetComponent<Text>().text;
    }

    private static string Sprite(string name)
    {
        return Find(name).GetComponent<Image>().sprite.name;
    }

    private static float Speed(GameObject gameObject)
    {
        // Only vertical speed matters, since the climbers move straight up.
        return gameObject.GetComponent<Rigidbody2D>().velocity.y;
    }

    private static GameObject[] Climbers()
    {
        // The four players plus the follow body, which must all share one speed and height.
        return Runtime.Objects.Where(o => o.tag == "Player" || o.tag == "CamaraFollow").ToArray();
    }

    private static string[] Tiles()
    {
        // Takes only tile prefab copies; "Tile None" gives "None".
        return Runtime.Objects.Where(o => o.name.StartsWith("Tile ")).Select(o => o.name.Split(' ')[1]).ToArray();
    }
}
