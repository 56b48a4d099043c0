// Stand-in for the engine's player: starts at the boot scene (or the one named), runs frames at
// 60 per second of game time, prints the log, and takes input lines from standard input:
//   frames N | seconds S | key KEYCODE | click OBJECTNAME | show OBJECTNAME | drag OBJECTNAME -> OBJECTNAME
//   | mouse X Y | scroll N | scene NAME | seed N | quit
// (show prints the texts on screen under an object, as a screen would show them; NAME#2 is the second
// active object of that name; seed N, like --seed N, seeds the engine's Random so that a run's draws repeat)
// When the input ends it runs on for --seconds (default 15) and stops; Application.Quit stops it too.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Player
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string scene = Scenes.Boot;
            float tail = 15f;
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--seconds" && i + 1 < args.Length) tail = float.Parse(args[++i], CultureInfo.InvariantCulture);
                else if (args[i] == "--seed" && i + 1 < args.Length) UnityEngine.Random.InitState(int.Parse(args[++i]));
                else scene = args[i];
            }
            Scenes.Install();
            Runtime.DoLoadScene(scene);
            TextReader input = Console.IsInputRedirected ? Console.In : TextReader.Null;
            string line;
            while (!Application.QuitRequested && (line = input.ReadLine()) != null)
                if (!Command(line.Trim())) break;
            if (!Application.QuitRequested) RunSeconds(tail);
            Debug.Log("[Player] stopped in scene " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name + " after " + Time.frameCount + " frames");
            return 0;
        }

        static void RunSeconds(float s)
        {
            int n = Mathf.CeilToInt(s / Runtime.FrameTime);
            for (int i = 0; i < n && !Application.QuitRequested; i++) Runtime.Frame();
        }

        /// <summary>Runs one input line; false ends the input.</summary>
        public static bool Command(string line)
        {
            if (line.Length == 0 || line.StartsWith("#")) return true;
            string[] p = line.Split(new[] { ' ' }, 2);
            string arg = p.Length > 1 ? p[1].Trim() : "";
            switch (p[0].ToLowerInvariant())
            {
                case "frames": for (int i = int.Parse(arg); i > 0 && !Application.QuitRequested; i--) Runtime.Frame(); break;
                case "seconds": RunSeconds(float.Parse(arg, CultureInfo.InvariantCulture)); break;
                case "key":
                    if (Enum.TryParse(arg, true, out KeyCode key)) { Input.TapKey(key); Runtime.Frame(); Runtime.Frame(); }
                    else Debug.LogWarning("[Player] unknown key " + arg);
                    break;
                case "mouse":
                    var xy = arg.Split(' ');
                    Input.mousePosition = new Vector3(float.Parse(xy[0], CultureInfo.InvariantCulture), float.Parse(xy[1], CultureInfo.InvariantCulture), 0f);
                    break;
                case "click":
                    var target = Find(arg);
                    if (target != null) { Debug.Log("[Player] click " + arg + (PointerInput.Click(target) ? "" : " (no handler)")); Runtime.Frame(); }
                    break;
                case "drag":
                    var ends = arg.Split(new[] { "->" }, 2, StringSplitOptions.None);
                    if (ends.Length < 2) { Debug.LogWarning("[Player] drag FROM -> TO"); break; }
                    GameObject from = Find(ends[0].Trim()), to = Find(ends[1].Trim());
                    if (from != null && to != null) { Debug.Log("[Player] drag " + arg + (PointerInput.Drag(from, to) ? "" : " (no handler)")); Runtime.Frame(); }
                    break;
                case "show":
                    var shown = Find(arg);
                    if (shown != null) foreach (var text in shown.GetComponentsInChildren<UnityEngine.UI.Text>()) Debug.Log("[Player] " + text.name + ": " + text.text);
                    break;
                case "scroll": Input.mouseScrollDelta = new Vector2(0f, float.Parse(arg, CultureInfo.InvariantCulture)); Runtime.Frame(); break;
                case "seed": UnityEngine.Random.InitState(int.Parse(arg)); break;
                case "scene": UnityEngine.SceneManagement.SceneManager.LoadScene(arg); Runtime.Frame(); break;
                case "quit": return false;
                default: Debug.LogWarning("[Player] unknown command " + line); break;
            }
            return true;
        }

        /// <summary>The active object named name; NAME#N is the Nth of them (in the order they were made).</summary>
        static GameObject Find(string name)
        {
            int hash = name.LastIndexOf('#'), n = 1;
            if (hash > 0 && int.TryParse(name.Substring(hash + 1), out n) && n > 0) name = name.Substring(0, hash);
            else n = 1;
            var found = n == 1 ? GameObject.Find(name) : Runtime.AllObjects().Where(g => g.name == name && g.activeInHierarchy).Skip(n - 1).FirstOrDefault();
            if (found == null) Debug.LogWarning("[Player] no active object named " + name + (n > 1 ? " #" + n : ""));
            return found;
        }
    }
}
