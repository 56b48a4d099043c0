// Stand-in for the engine's player: starts at the boot scene (or the one named), runs frames at
// 60 per second of game time, prints the log, and takes input lines from standard input:
//   frames N | seconds S | key KEYCODE | click OBJECTNAME | show OBJECTNAME | drag OBJECTNAME -> OBJECTNAME
//   | drag X Y -> X Y (on the screen) | mouse X Y | scroll N | scene NAME | seed N | quit
// (show prints what a screen would show of an object: its place or that it is hidden, and under it the
// cameras, sliders, gauges, animators, rows, skeletons' animations, sounds, the listener and texts; NAME#2 is the second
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
        static int Main(string[] args)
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
                    if (Point(ends[0], out var down) && Point(ends[1], out var up))
                    {
                        // Points on the screen: the left button held from the first to the second, a frame at each.
                        Input.mousePosition = down; Input.PressKey(KeyCode.Mouse0); Runtime.Frame();
                        Input.mousePosition = up; Runtime.Frame();
                        Input.ReleaseKey(KeyCode.Mouse0); Runtime.Frame();
                        Debug.Log("[Player] drag " + arg);
                        break;
                    }
                    GameObject from = Find(ends[0].Trim()), to = Find(ends[1].Trim());
                    if (from != null && to != null) { Debug.Log("[Player] drag " + arg + (PointerInput.Drag(from, to) ? "" : " (no handler)")); Runtime.Frame(); }
                    break;
                case "show":
                    var shown = Find(arg, true);
                    if (shown != null) Show(shown);
                    break;
                case "scroll": Input.mouseScrollDelta = new Vector2(0f, float.Parse(arg, CultureInfo.InvariantCulture)); Runtime.Frame(); break;
                case "seed": UnityEngine.Random.InitState(int.Parse(arg)); break;
                case "scene": UnityEngine.SceneManagement.SceneManager.LoadScene(arg); Runtime.Frame(); break;
                case "quit": return false;
                default: Debug.LogWarning("[Player] unknown command " + line); break;
            }
            return true;
        }

        /// <summary>What a screen shows of an object: where it stands, or that it is hidden; under it, each camera's
        /// place and size, slider's value, filled image's (or gauge's) fill, animator's parameters that are set, row's shown
        /// items, skeleton's animation, source's clip, listener's volume and text (and its fade, when faded).</summary>
        static void Show(GameObject shown)
        {
            Debug.Log("[Player] " + shown.name + (shown.activeInHierarchy ? " at " + V(shown.transform.position) : " inactive"));
            if (!shown.activeInHierarchy) return;
            foreach (var c in shown.GetComponentsInChildren<Component>())
            {
                string seen = c is Camera camera ? "camera at " + V(camera.transform.position) + " size " + camera.orthographicSize
                    : c is UnityEngine.UI.Slider slider ? "slider " + slider.value
                    : c is UnityEngine.UI.Image image && (image.type == UnityEngine.UI.Image.Type.Filled || image.fillAmount < 1f) ? "fill " + image.fillAmount
                    : c is Animator animator ? Set(animator)
                    : c is UnityEngine.UI.LayoutGroup row ? row.transform.Cast<Transform>().Count(t => t.gameObject.activeSelf) + " shown"
                    : c is Spine.Unity.SkeletonAnimation skeleton ? "animation " + skeleton.AnimationName
                    : c is AudioSource source && source.isPlaying && source.clip != null ? "plays " + source.clip.name + " at volume " + source.volume
                    : c is AudioListener ? "hears at volume " + AudioListener.volume
                    : c is UnityEngine.UI.Text text ? text.text + (text.color.a < 1f ? " (faded to " + text.color.a.ToString("0.##", CultureInfo.InvariantCulture) + ")" : "") : null;
                if (seen != null) Debug.Log("[Player] " + c.name + ": " + seen);
            }
        }

        static string Set(Animator animator)
        {
            var set = animator.parameters.Where(q => q.name != "" && animator.GetFloat(q.name) != 0f).Select(q =>
                q.type == AnimatorControllerParameterType.Float || q.type == AnimatorControllerParameterType.Int ? q.name + "=" + animator.GetFloat(q.name) : q.name).ToArray();
            return set.Length == 0 ? null : "animator " + string.Join(" ", set);
        }

        /// <summary>A point on the screen written "X Y".</summary>
        static bool Point(string text, out Vector3 point)
        {
            var xy = text.Trim().Split(' ');
            point = Vector3.zero;
            if (xy.Length != 2 || !float.TryParse(xy[0], NumberStyles.Float, CultureInfo.InvariantCulture, out float x)
                || !float.TryParse(xy[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float y)) return false;
            point = new Vector3(x, y, 0f);
            return true;
        }

        /// <summary>An object's path from its root (ROOT/CHILD/...), as a name may give it.</summary>
        static string PathOf(Transform t) => t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;

        static string V(Vector3 v) => string.Format(CultureInfo.InvariantCulture, "({0:0.##}, {1:0.##})", v.x, v.y);

        /// <summary>The active object named name (or, for show, a hidden one, also by its path); NAME#N is the Nth of them (in the order they were made).</summary>
        static GameObject Find(string name, bool hidden = false)
        {
            int hash = name.LastIndexOf('#'), n = 1;
            if (hash > 0 && int.TryParse(name.Substring(hash + 1), out n) && n > 0) name = name.Substring(0, hash);
            else n = 1;
            var found = n == 1 ? GameObject.Find(name) : Runtime.AllObjects().Where(g => g.name == name && g.activeInHierarchy).Skip(n - 1).FirstOrDefault();
            if (found == null && hidden) found = Runtime.AllObjects().Where(g => g.name == name || PathOf(g.transform) == name).Skip(n - 1).FirstOrDefault();
            if (found == null) Debug.LogWarning("[Player] no active object named " + name + (n > 1 ? " #" + n : ""));
            return found;
        }
    }
}
