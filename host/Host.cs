// The console host, a stand-in for Unity's scene loading and input: it opens "Menu Main", runs the
// frame loop and turns typed commands into button presses and collisions.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

public static class Host
{
    public static void Main()
    {
        Start();
        for (string line; (line = Console.ReadLine()) != null;)
        {
            try
            {
                Execute(line);
            }
            catch (Exception e)
            {
                Console.WriteLine($"can't use '{line}': {e.InnerException?.Message ?? e.Message}");
            }
        }
    }

    public static void Start()
    {
        Runtime.Build = Scenes.Build;
        Runtime.Load("Menu Main");
        Runtime.Frame();
    }

    /// <summary>
    /// call OBJECT METHOD [ARG] | wait SECONDS | hit PLAYER TAG | show
    /// </summary>
    public static void Execute(string line)
    {
        var words = line.Trim().Split(' ', 4, StringSplitOptions.RemoveEmptyEntries);
        switch (words.FirstOrDefault())
        {
            case "call" when words.Length >= 3:
                // What a button's OnClick does: the public method of that object's script.
                var script = Find(words[1]).GetComponents<MonoBehaviour>()
                    .FirstOrDefault(s => s.GetType().GetMethod(words[2]) != null) ?? throw new ArgumentException("no method " + words[2]);
                var method = script.GetType().GetMethod(words[2]);
                method.Invoke(script, method.GetParameters().Length == 0 ? null : new object[] { words.Length > 3 ? words[3] : "" });
                break;
            case "wait" when words.Length == 2:
                Runtime.Run(double.Parse(words[1], CultureInfo.InvariantCulture));
                break;
            case "hit" when words.Length == 3:
                // What the physics reports: the object lives one frame, then enters the player's
                // trigger and leaves it 0.5 s later.
                var player = Find(words[1]);
                var collider = UnityEngine.Object.Instantiate(Scenes.Prefabs[words[2]]).GetComponent<Collider2D>();
                collider.transform.position = player.transform.position;
                Runtime.Frame();
                Runtime.SendMessage(player, "OnTriggerEnter2D", collider);
                Runtime.After(0.5f, player, () => Runtime.SendMessage(player, "OnTriggerExit2D", collider));
                break;
            case "show" when words.Length == 1:
                Console.WriteLine("scene: " + Runtime.SceneName);
                foreach (var o in Runtime.Objects.Where(o => o.activeInHierarchy))
                {
                    var state = string.Join(", ", o.GetComponents<Component>().Skip(1));
                    Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0} [{1}] y={2:0.##} {3}", o.name, o.tag, o.transform.position.y, state));
                }
                break;
            default:
                throw new ArgumentException("unknown command");
        }
    }

    private static GameObject Find(string name)
    {
        return Runtime.Objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy) ?? throw new ArgumentException("no active object " + name);
    }
}
