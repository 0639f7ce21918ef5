// Stand-in for Unity's engine API (Unity is not on these machines and is not rebuilt): the
// components, assets, UI, audio and scene calls the scripts make, each with a short state for `show`.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public Vector2 velocity { get; set; }
        public float gravityScale { get; set; } = 1f;

        public override string ToString()
        {
            return "Rigidbody2D: velocity " + velocity;
        }
    }

    public class Animator : Behaviour
    {
        private readonly Dictionary<string, (float length, string method)> clips = new Dictionary<string, (float, string)>();

        public float speed { get; set; } = 1f;
        /// <summary>The last trigger set (not Unity API).</summary>
        public string trigger { get; private set; }

        /// <summary>The scene's clip for a trigger: its length and the event called when it ends.</summary>
        public void Clip(string trigger, float length, string eventMethod)
        {
            clips[trigger] = (length, eventMethod);
        }

        public void SetTrigger(string name)
        {
            trigger = name;
            if (clips.TryGetValue(name, out var clip))
            {
                Runtime.After(clip.length, gameObject, () => Runtime.SendMessage(gameObject, clip.method));
            }
        }

        public override string ToString()
        {
            return $"Animator: {trigger} x{speed}";
        }
    }

    public class Renderer : Component
    {
        public string sortingLayerName { get; set; } = "Default";

        public override string ToString()
        {
            return "Renderer: " + sortingLayerName;
        }
    }

    public class Collider2D : Behaviour
    {
    }

    public class Camera : Behaviour
    {
        public static Camera main => GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>();

        public float aspect { get; set; } = 1f;

        public override string ToString()
        {
            return "Camera: aspect " + aspect;
        }
    }

    public class AudioClip : Object
    {
    }

    public class Sprite : Object
    {
    }

    public class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
    }

    /// <summary>Plays a clip by writing one line while the listener is not muted.</summary>
    public class AudioSource : Behaviour
    {
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (AudioListener.volume > 0f)
            {
                Console.WriteLine("sound: " + clip.name);
            }
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    public class SpaceAttribute : Attribute
    {
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
    }

    public class AudioMixerSnapshot : Object
    {
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text { get; set; } = "";

        public override string ToString()
        {
            return "Text: " + text;
        }
    }

    public class Image : Behaviour
    {
        public Sprite sprite { get; set; }

        public bool IsActive()
        {
            return gameObject.activeInHierarchy;
        }

        public override string ToString()
        {
            return "Image: " + sprite?.name;
        }
    }

    public class Button : Behaviour
    {
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        /// <summary>The named scene becomes the active one at the next frame.</summary>
        public static void LoadScene(string sceneName)
        {
            Runtime.LoadNext(sceneName);
        }

        public static Scene GetActiveScene()
        {
            return new Scene { name = Runtime.SceneName };
        }
    }
}
