// Builds the scenes that Unity would load from its scene files, in code, with blank placeholder
// sprites and clips; script fields are set by reflection, as Unity deserializes them.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>The obstacle and pickup prefabs that `hit` places, by tag.</summary>
    public static readonly Dictionary<string, GameObject> Prefabs = new Dictionary<string, GameObject>();

    /// <summary>
    /// Runtime.Load calls this after emptying the object list, so each call builds a fresh set of
    /// objects. A new AudioManager is made first for every scene and passed to that scene's
    /// scripts. Any other name throws ArgumentException, which Host.Main reports for the typed
    /// line.
    /// </summary>
    public static void Build(string name)
    {
        var audio = Audio();
        if (name == "Menu Main")
        {
            Add<MenuMainManager>(Create("MenuMainManager"), "soundOn", CreateImage("SoundOn"), "soundOff", CreateImage("SoundOff"), "audioManagerScript", audio);
        }
        else if (name == "Menu Selection")
        {
            Add<MenuSelectionManager>(Create("MenuSelectionManager"), "textStage", CreateText("TextStage"),
                "backGroundBeach", Create("BackGroundBeach"), "backGroundShip", Create("BackGroundShip"), "audioManagerScript", audio);
        }
        else if (name == "GamePlay Beach" || name == "GamePlay Ship")
        {
            // "GamePlay Ship" gives stage "Ship", so the background object is named "BackGround
            // Ship".
            GamePlay(name.Substring("GamePlay ".Length), audio);
        }
        else
        {
            throw new ArgumentException("no scene " + name);
        }
    }

    private static void GamePlay(string stage, AudioManagerScript audio)
    {
        var camera = Create("Main Camera", "MainCamera");
        camera.AddComponent<Camera>();
        camera.AddComponent<CamaraScript>();
        var follow = Create("CamaraFollow", "CamaraFollow");
        var followScript = Add<CamaraFollowScript>(follow, "myRigidbody2D", follow.AddComponent<Rigidbody2D>());

        var scoreImage = CreateImage("ScoreImage");
        var gameOverPanel = CreateImage("GameOverPanel");
        // Score, final and best texts are parented to their images, so hiding ScoreImage or
        // GameOverPanel also hides them through activeInHierarchy.
        var ui = Add<UIManagerScript>(Create("UIManager"), "scoreText", CreateText("Score", scoreImage),
            "withKey", CreateImage("WithKey"), "withoutKey", CreateImage("WithoutKey"),
            "finalScoreText", CreateText("FinalScore", gameOverPanel), "bestScoreText", CreateText("BestScore", gameOverPanel),
            "gameOverPanel", gameOverPanel, "scoreImage", scoreImage, "pauseButton", Create("PauseButton").AddComponent<Button>(),
            "pausePanel", CreateImage("PausePanel"));

        var gameManager = Add<GameManagerScript>(Create("GameManager"), "tileNonePrefab", Tile("None"),
            "tileNormalPrefabs", new[] { Tile("Normal 1"), Tile("Normal 2") }, "tileKeyPrefabs", new[] { Tile("Key 1"), Tile("Key 2") },
            "tileLifePrefabs", new[] { Tile("Life 1"), Tile("Life 2") }, "backGroundTransform", Create("BackGround " + stage).transform,
            "countDown", Create("CountDown"), "uiManagerScript", ui, "camaraFollowScript", followScript, "audioManagerScript", audio);

        // One sprite array is shared by all four players; index 2 is the full-health sprite each
        // health image starts with.
        var lives = new[] { new Sprite { name = "life0" }, new Sprite { name = "life1" }, new Sprite { name = "life2" } };
        for (int i = 1; i <= 4; i++)
        {
            var player = Create("Player" + i, "Player");
            var animator = player.AddComponent<Animator>();
            // With this clip, setting the "jump" trigger sends JumpEnd to the player's scripts 1 s
            // later through the stub Animator.
            animator.Clip("jump", 1f, "JumpEnd");
            player.AddComponent<Renderer>().sortingLayerName = "Player";
            var health = CreateImage("Health" + i);
            health.sprite = lives[2];
            Add<PlayerScript>(player, "myRigidbody2D", player.AddComponent<Rigidbody2D>(), "myAnimator", animator, "lives", lives,
                "imageHealth", health, "uiManagerScript", ui, "ObsctacleLayer", "Obstacle", "originalLayer", "Player",
                "gameManagerScript", gameManager, "audioManagerScript", audio);
        }

        // Asset takes each prefab out of Runtime.Objects, so it never gets Start or Update and
        // never shows; `hit` copies it into the scene. Each gameplay build replaces the previous
        // scene's entries under the same tags.
        foreach (var tag in new[] { "Barrel", "Bomb", "Poison", "Chest", "Rum", "Key" })
        {
            Prefabs[tag] = Runtime.Asset(Create(tag, tag));
            Prefabs[tag].AddComponent<Collider2D>();
        }
        Add<ObstacleScript>(Prefabs["Barrel"], "myAnimator", Prefabs["Barrel"].AddComponent<Animator>());
        // Only Bomb gets a damage value, and only Barrel and Chest get an Animator, whose triggers
        // the tests read.
        Add<ObstacleScript>(Prefabs["Bomb"], "damage", Damage.HIGH);
        Add<ObstacleScript>(Prefabs["Poison"]);
        Add<ObstacleChestScript>(Prefabs["Chest"], "myAnimator", Prefabs["Chest"].AddComponent<Animator>());
        Add<BonusRumScript>(Prefabs["Rum"]);
        Add<BonusKeyScript>(Prefabs["Key"]);
    }

    /// <summary>
    /// The clips are blank apart from their names, which the stub AudioSource prints as "sound:
    /// NAME".
    /// </summary>
    private static AudioManagerScript Audio()
    {
        var audio = Create("AudioManager");
        return Add<AudioManagerScript>(audio, "audioSoundEffectSource", audio.AddComponent<AudioSource>(),
            "audioSoundUiSource", audio.AddComponent<AudioSource>(), "coinSound", new AudioClip { name = "coin" },
            "explosionSound", new AudioClip { name = "explosion" }, "collisionSound", new AudioClip { name = "collision" },
            "clickSound", new AudioClip { name = "click" });
    }

    /// <summary>Adds a script and sets its serialized fields from name, value pairs.</summary>
    private static T Add<T>(GameObject gameObject, params object[] fields) where T : MonoBehaviour, new()
    {
        // Fields come as name, value pairs, looked up on T among public and non-public instance
        // fields. A name GetField can't find makes SetValue throw NullReferenceException, and an
        // odd count of arguments throws IndexOutOfRangeException.
        var script = gameObject.AddComponent<T>();
        for (int i = 0; i < fields.Length; i += 2)
        {
            typeof(T).GetField((string)fields[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(script, fields[i + 1]);
        }
        return script;
    }

    private static GameObject Create(string name, string tag = "Untagged", Component parent = null)
    {
        var gameObject = new GameObject(name) { tag = tag };
        // With no parent the object stays at the root, so only its own active flag decides whether
        // it shows.
        gameObject.transform.SetParent(parent?.transform);
        return gameObject;
    }

    private static Image CreateImage(string name)
    {
        return Create(name).AddComponent<Image>();
    }

    private static Text CreateText(string name, Component parent = null)
    {
        return Create(name, "Untagged", parent).AddComponent<Text>();
    }

    private static GameObject Tile(string name)
    {
        // Tile prefabs are bare named objects such as "Tile Normal 1", kept out of the scene like
        // the hit prefabs.
        return Runtime.Asset(Create("Tile " + name));
    }
}
