// Stand-in for Unity's engine loop (not Unity API): the scene, the frame, Invoke and delayed
// Destroy, found by name as Unity does; the console host builds scenes and drives it through here.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Runtime
    {
        public const float Step = 0.02f;

        /// <summary>The active scene's objects; prefabs are taken out of it with Asset.</summary>
        public static readonly List<GameObject> Objects = new List<GameObject>();

        /// <summary>Builds the named scene's objects; set by the host.</summary>
        public static Action<string> Build;

        private static readonly List<(double at, GameObject owner, Action action)> due = new List<(double, GameObject, Action)>();
        private static long frames;
        private static string nextScene;

        public static string SceneName { get; private set; }
        public static double Time => frames * (double)Step;

        public static void Load(string sceneName)
        {
            Objects.Clear();
            due.Clear();
            nextScene = null;
            SceneName = sceneName;
            Build(sceneName);
        }

        internal static void LoadNext(string sceneName)
        {
            nextScene = sceneName;
        }

        public static GameObject Asset(GameObject gameObject)
        {
            Objects.Remove(gameObject);
            return gameObject;
        }

        public static void Run(double seconds)
        {
            for (var end = Time + seconds - 1e-6; Time < end;)
            {
                Frame();
            }
        }

        /// <summary>
        /// One fixed step: Start, FixedUpdate, bodies move, Update, then whatever has come due.
        /// </summary>
        public static void Frame()
        {
            if (nextScene != null)
            {
                Load(nextScene);
            }
            // Each behaviour gets Start once through its started flag; Unity would call Awake and
            // OnEnable before it, and neither is ever called here.
            Broadcast("Start", true);
            Broadcast("FixedUpdate", false);
            // Bodies move only by velocity. gravityScale is ignored and nothing collides, unlike
            // Unity's 2D physics, so contacts come only from the host's `hit` command.
            foreach (var body in Objects.Where(o => o.activeInHierarchy).SelectMany(o => o.GetComponents<Rigidbody2D>()))
            {
                var p = body.transform.position;
                body.transform.position = new Vector3(p.x + body.velocity.x * Step, p.y + body.velocity.y * Step, p.z);
            }
            Broadcast("Update", false);
            frames++;
            for (int i; (i = due.FindIndex(d => d.at <= Time + 1e-6)) >= 0;)
            {
                var (_, owner, action) = due[i];
                due.RemoveAt(i);
                if (!owner.destroyed)
                {
                    action();
                }
            }
        }

        public static void After(float seconds, GameObject owner, Action action)
        {
            due.Add((Time + seconds, owner, action));
        }

        public static void Remove(GameObject gameObject)
        {
            gameObject.destroyed = true;
            Objects.Remove(gameObject);
        }

        public static void Call(object target, string method, params object[] args)
        {
            // A missing method is skipped silently; Unity's SendMessage logs an error by default
            // when no script on the object has the method.
            target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(target, args);
        }

        public static void SendMessage(GameObject gameObject, string method, params object[] args)
        {
            foreach (var behaviour in gameObject.GetComponents<MonoBehaviour>())
            {
                Call(behaviour, method, args);
            }
        }

        private static void Broadcast(string method, bool start)
        {
            foreach (var behaviour in Objects.ToArray().SelectMany(o => o.GetComponents<MonoBehaviour>()))
            {
                if (behaviour.gameObject.activeInHierarchy && behaviour.started != start)
                {
                    behaviour.started = true;
                    Call(behaviour, method);
                }
            }
        }
    }
}
