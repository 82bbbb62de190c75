// The start's script commands: run frames and feed input as a player would, and print what is on
// screen. One command a line; '#' starts a comment.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using GameLayers = Town.LayerMask;

namespace Host
{
    /// <summary>
    /// Holds the pacing state that every command shares. `RealTime`, the stopwatch and `s_Due`
    /// decide how fast frames run, so commands run one after another in a single sequence of
    /// frames.
    /// </summary>
    public static class Script
    {
        /// <summary>
        /// Printed after an unknown command word. It lists every word that `Run` switches on; the
        /// `|` inside `NAME|NUMBER` means either form is accepted.
        /// </summary>
        public const string Help =
            "wait S | click PATH | type PATH TEXT | tap X Y | drag X1 Y1 X2 Y2 S | press X Y S | mouse PATH | key K S | dump [PATH [DEPTH]] | call PATH METHOD | layer NAME|NUMBER";

        /// <summary>Frames last their 1/60 s of real time, as in the game (the start's default; tests run them at once).</summary>
        public static bool RealTime;
        /// <summary>
        /// Starts when the class is first used and never resets, so `s_Due` and the elapsed time
        /// share one time base.
        /// </summary>
        static readonly System.Diagnostics.Stopwatch s_Clock = System.Diagnostics.Stopwatch.StartNew();
        /// <summary>
        /// The real-time second at which the next frame may run. It only moves while `RealTime` is
        /// set.
        /// </summary>
        static double s_Due;

        static void Frame()
        {
            if (RealTime)
            {
                // Advances the schedule by one frame but never lets it fall more than 0.1 s behind
                // the clock. For example, with `s_Due` 1.0 and the clock at 2.0, `s_Due` becomes
                // max(1.0167, 1.9) = 1.9. About six frames then run back to back before sleeping
                // starts again, instead of a second's worth.
                s_Due = Math.Max(s_Due + Engine.FrameTime, s_Clock.Elapsed.TotalSeconds - 0.1);
                double ahead = s_Due - s_Clock.Elapsed.TotalSeconds;
                // Sleeps only when the schedule is ahead of the clock; a late frame runs at once.
                if (ahead > 0) System.Threading.Thread.Sleep(TimeSpan.FromSeconds(ahead));
            }
            Engine.Frame();
        }

        static void Frames(float seconds)
        {
            // Rounds to whole frames and runs at least one. With 1/60 s frames, `wait 0.5` runs 30
            // frames and `wait 0` still runs 1.
            int frames = Math.Max(1, (int)Math.Round(seconds / Engine.FrameTime));
            for (int i = 0; i < frames; i++) Frame();
        }

        public static void Run(string line)
        {
            line = line.Trim();
            // Blank and `#` lines return before the echo, so they leave no trace in the output.
            if (line.Length == 0 || line.StartsWith("#")) return;
            Console.Out.WriteLine("> " + line);
            // A command with fewer words than it reads throws `IndexOutOfRangeException` from
            // `words[n]`, and a malformed number throws from `float.Parse`.
            var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            // Everything after the command word, inner spaces kept. `click`, `mouse` and `layer`
            // use it so their argument may contain spaces.
            string rest = line.Substring(words[0].Length).Trim();
            switch (words[0])
            {
                case "wait": Frames(F(words[1])); break;
                case "click": Click(rest); break;
                // The text starts after the first occurrence of the path in the line and loses
                // only its leading spaces, so inner and trailing spaces are typed.
                case "type": Type(words[1], line.Substring(line.IndexOf(words[1], StringComparison.Ordinal) + words[1].Length).TrimStart(' ')); break;
                // A tap is a touch that starts and ends at the same point over zero seconds: one
                // down frame, then one up frame.
                case "tap": Touch(W(words[1], words[2]), W(words[1], words[2]), 0f); break;
                case "drag": Touch(W(words[1], words[2]), W(words[3], words[4]), F(words[5])); break;
                case "press": Hold(W(words[1], words[2]), F(words[3])); break;
                case "mouse": Mouse(rest); break;
                case "key": Key(words[1], F(words[2])); break;
                // With no path every root is printed; with no depth the whole tree is printed.
                case "dump": Dump(words.Length > 1 ? words[1] : "", words.Length > 2 ? int.Parse(words[2]) : int.MaxValue); break;
                case "call": Call(words[1], words[2]); break;
                case "layer": Layer(rest); break;
                default: Console.Out.WriteLine($"unknown command '{words[0]}': {Help}"); break;
            }
        }

        /// <summary>
        /// Invariant culture makes `0.5` parse the same whatever the machine's locale.
        /// </summary>
        static float F(string s) => float.Parse(s, CultureInfo.InvariantCulture);
        static Vector3 W(string x, string y) => new Vector3(F(x), F(y), 0f);

        /// <summary>Finds an object by its path from a root, inactive ones too.</summary>
        public static GameObject Find(string path)
        {
            // Splits off only the root name. `A/B/C` gives the root `A` and `B/C`, which
            // `Transform.Find` resolves below it.
            var parts = path.Split('/', 2);
            // Same-named roots are tried active first. The first root that has the sub-path wins.
            var roots = Engine.Roots().Where(r => r.name == parts[0]).OrderBy(r => r.activeInHierarchy ? 0 : 1);
            foreach (var root in roots)
            {
                if (parts.Length == 1) return root;
                var t = root.transform.Find(parts[1]);
                if (t != null) return t.gameObject;
            }
            return null;
        }

        /// <summary>
        /// Prints the miss and returns null. Every caller then returns without running a frame.
        /// </summary>
        static GameObject Need(string path)
        {
            var go = Find(path);
            if (go == null) Console.Out.WriteLine($"no object at {path}");
            return go;
        }

        static void Click(string path)
        {
            var go = Need(path);
            if (go == null) return;
            if (!EventSystem.Click(go)) Console.Out.WriteLine($"{path} ignores the click");
            // One frame runs even when the click is ignored, so its effects (or their absence)
            // show before the next command.
            Frame();
        }

        static void Type(string path, string text)
        {
            var go = Need(path);
            if (go == null) return;
            if (!EventSystem.Type(go, text)) Console.Out.WriteLine($"{path} takes no typing");
            Frame();
        }

        /// <summary>
        /// Without a main camera the world point is used as the screen point unchanged.
        /// </summary>
        static Vector3 Screen(Vector3 world) => Camera.main != null ? Camera.main.WorldToScreenPoint(world) : world;

        /// <summary>Puts the finger down at one world point, moves it to another over the time, lifts it.</summary>
        static void Touch(Vector3 from, Vector3 to, float seconds)
        {
            Input.SimulateMouse(Screen(from), true);
            Frame();
            // `seconds` 0 gives 0 moves, so the loop is skipped and `i / frames` never divides by
            // zero. A 0.5 s drag gives 30 move frames, the last exactly at `to`. That makes 1 down
            // + n moves + 1 up frames.
            int frames = (int)Math.Round(seconds / Engine.FrameTime);
            for (int i = 1; i <= frames; i++)
            {
                Input.SimulateMouse(Screen(Vector3.Lerp(from, to, (float)i / frames)), true);
                Frame();
            }
            // The release is at `to`, one frame after the last move, so the final position is seen
            // while still pressed.
            Input.SimulateMouse(Screen(to), false);
            Frame();
        }

        static void Hold(Vector3 at, float seconds)
        {
            Input.SimulateMouse(Screen(at), true);
            Frame();
            // `Frames` runs at least one frame, so even `press X Y 0` holds for two frames before
            // the release.
            Frames(seconds);
            Input.SimulateMouse(Screen(at), false);
            Frame();
        }

        /// <summary>Mouse down and up on an object's collider, as a quick tap.</summary>
        static void Mouse(string path)
        {
            var go = Need(path);
            // Taps at the object's world position through `Touch`, so whatever lies at that screen
            // point gets the touch.
            if (go != null) Touch(go.transform.position, go.transform.position, 0f);
        }

        /// <summary>Presses one of the inspector buttons of the developer tool BehaviourTester
        /// (Place, TappedActivation, Deactivate); no other script has such buttons.</summary>
        static void Call(string path, string method)
        {
            var go = Need(path);
            if (go == null) return;
            var tester = go.GetComponent<Town.BehaviourTester>();
            // `GetMethod` with no parameter types finds only public parameterless methods. The
            // `DeclaringType` check below also rejects public methods that `BehaviourTester`
            // inherits.
            var m = typeof(Town.BehaviourTester).GetMethod(method, System.Type.EmptyTypes);
            if (tester == null || m == null || m.DeclaringType != typeof(Town.BehaviourTester))
            {
                Console.Out.WriteLine($"{path} has no inspector button {method} (only BehaviourTester's Place, TappedActivation and Deactivate)");
                return;
            }
            // Only exceptions wrapped by `Invoke` are caught; the inner one is logged so the log
            // shows where the method itself failed. Either way a frame follows.
            try { m.Invoke(tester, null); }
            catch (System.Reflection.TargetInvocationException e) { Debug.LogException(e.InnerException); }
            Frame();
        }

        /// <summary>Prints what the game's layer names answer for a layer name or number.</summary>
        static void Layer(string arg)
        {
            // A whole number is looked up as a layer index; anything else as a name, printing its
            // index and mask. These are `Town.LayerMask`'s answers, not Unity's.
            if (int.TryParse(arg, out int number)) Console.Out.WriteLine($"layer {number} is \"{GameLayers.LayerToName(number)}\"");
            else Console.Out.WriteLine($"layer \"{arg}\" is {GameLayers.NameToLayer(arg)}, mask {GameLayers.GetMask(arg)}");
        }

        static void Key(string key, float seconds)
        {
            // No frame runs before the press. The release comes without a following frame, so it
            // is first seen by the next command's frame.
            Input.SimulateKey(key, true);
            Frames(seconds);
            Input.SimulateKey(key, false);
        }

        /// <summary>Prints the active objects under the path (or every root), down to the depth given.</summary>
        public static void Dump(string path, int maxDepth = int.MaxValue)
        {
            // Printed first, so a dump shows at a glance that audio is paused.
            if (AudioListener.pause) Console.Out.WriteLine("[audio paused]");
            if (path.Length > 0)
            {
                var go = Need(path);
                if (go != null) Dump(go, 0, maxDepth);
                return;
            }
            foreach (var root in Engine.Roots()) Dump(root, 0, maxDepth);
        }

        static void Dump(GameObject go, int depth, int maxDepth)
        {
            // The starting object is depth 0, so `dump PATH 0` prints only that object. Inactive
            // objects are skipped with their whole subtree.
            if (!go.activeInHierarchy || depth > maxDepth) return;
            var p = go.transform.position;
            var t = go.transform;
            // Position is world space, while scale and rotation are local. Scale is shown only
            // when it differs from (1, 1, 1) by more than a squared length of 1e-6.
            string pose = (t.localScale - Vector3.one).sqrMagnitude > 1e-6f ? $" scale=({t.localScale.x:0.##}, {t.localScale.y:0.##})" : "";
            float angle = t.localEulerAngles.z;
            // Angles near 0 or 360 are left out; above 180 they print as negative, so 350 prints
            // as `rot=-10`.
            if (Math.Abs(angle) > 0.01f && Math.Abs(angle - 360f) > 0.01f) pose += $" rot={(angle > 180f ? angle - 360f : angle):0.#}";
            Console.Out.WriteLine($"{new string(' ', depth * 2)}{go.name} ({p.x:0.##}, {p.y:0.##}){pose}{Describe(go)}");
            foreach (Transform child in go.transform) Dump(child.gameObject, depth + 1, maxDepth);
        }

        static string Describe(GameObject go)
        {
            var sb = new StringBuilder();
            // Each component adds to the line through its first matching case; components with no
            // case add nothing.
            foreach (var c in go.GetComponents<Component>())
                switch (c)
                {
                    case Text t: sb.Append($" text=\"{t.text}\""); if (t.color.a < 1f) sb.Append($" alpha={t.color.a:0.##}"); break;
                    case Image i: if (i.sprite != null) sb.Append($" sprite={i.sprite.name}"); if (i.color.a < 1f) sb.Append($" alpha={i.color.a:0.##}"); break;
                    // Prints only for a button that is disabled or not interactable; disabled is
                    // reported in preference.
                    case Button b: if (!b.enabled || !b.IsInteractable()) sb.Append(b.enabled ? " [button not interactable]" : " [button disabled]"); break;
                    case Toggle tg: sb.Append($" isOn={tg.isOn}"); break;
                    case InputField f: sb.Append($" input=\"{f.text}\""); break;
                    case CanvasGroup g: sb.Append($" alpha={g.alpha:0.##}"); break;
                    case Renderer r:
                        if (!r.enabled) sb.Append(" [hidden]");
                        var block = new MaterialPropertyBlock();
                        r.GetPropertyBlock(block);
                        // Reads `_Amount` from the renderer's property block and prints it only
                        // above 0.001, so unshaded renderers stay quiet.
                        if (block.GetFloat("_Amount") > 0.001f) sb.Append($" shade={block.GetFloat("_Amount"):0.###}");
                        break;
                    case ParticleSystem ps: if (ps.isPlaying) sb.Append(" [particles]"); if (ps.emitted > 0) sb.Append($" emitted={ps.emitted}"); break;
                    case CalterelMesh.MeshAnimator m: sb.Append($" frame={m.CurrentIndex}"); break;
                    // Shown only while playing. A null clip prints an empty name.
                    case AudioSource a: if (a.isPlaying) sb.Append($" playing {a.clip?.name} volume={a.volume:0.##}"); break;
                }
            return sb.ToString();
        }
    }
}
