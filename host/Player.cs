/*
 * Drives the game from typed text commands. Start resets the engine, routes its log to Print,
 * registers and boots the scenes, and runs one second. Execute splits each line into a verb and
 * its arguments and dispatches it. Most actions then advance the engine by SettleSeconds so the
 * game reacts before the next command. Find resolves the object names that click, press and type
 * take, Show lists the visible text, and the pressed field holds a button between a press command
 * and its release.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using StandIn;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// Does the Unity player's part: registers the scene builders, loads the first scene, runs frames at a
    /// fixed step and carries out typed commands, printing the game's log and what each command shows.
    /// </summary>
    public class Player
    {
        /// <summary>Frames run after a command that acts on the game, so it can react.</summary>
        const float SettleSeconds = 0.1f;

        /// <summary>
        /// Receives the game's log lines, the feedback for each command and Show's listing.
        /// </summary>
        readonly TextWriter output;

        public Player(TextWriter output)
        {
            this.output = output;
        }

        /// <summary>
        /// Reports the engine's quit flag; the caller checks it between commands to stop reading.
        /// </summary>
        public bool Quit { get { return Engine.QuitRequested; } }

        /// <summary>Resets the engine, builds the named scene and lets it run its first second.</summary>
        public void Start(string scene)
        {
            Engine.Reset();
            // Removing the handler before adding it keeps Print subscribed once when Start runs
            // again on the same Player, so no log message is printed twice.
            Engine.Log -= Print;
            Engine.Log += Print;
            // The scene builders are registered before the scene is loaded by name.
            Scenes.Register();
            Engine.LoadScene(scene);
            Scenes.Boot();
            Engine.Run(1f);
        }

        void Print(string message, string stackTrace, LogType type)
        {
            switch (type)
            {
                case LogType.Log: output.WriteLine("[log] " + message); break;
                case LogType.Warning: output.WriteLine("[warning] " + message); break;
                // Exceptions also print their stack trace on the lines that follow.
                case LogType.Exception: output.WriteLine("[exception] " + message + "\n" + stackTrace); break;
                // Every other log type, such as errors and asserts, is printed with the error tag.
                default: output.WriteLine("[error] " + message); break;
            }
        }

        /// <summary>Carries out one typed command.</summary>
        public void Execute(string line)
        {
            line = line.Trim();
            // Blank lines and lines starting with # after trimming are treated as comments and do
            // nothing.
            if (line.Length == 0 || line.StartsWith("#")) return;
            // A limit of three parts keeps the rest of the line whole, so "type Name hello world"
            // yields verb "type", arg "Name" and text "hello world".
            string[] parts = line.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            // Verbs are matched case-insensitively; arguments keep their case.
            string verb = parts[0].ToLowerInvariant();
            string arg = parts.Length > 1 ? parts[1] : null;
            switch (verb)
            {
                case "click":
                    Click(arg);
                    break;
                case "press":
                    Press(arg);
                    break;
                case "release":
                    Release();
                    break;
                case "type":
                    Type(arg, parts.Length > 2 ? parts[2] : "");
                    break;
                case "key":
                    Key(arg);
                    break;
                case "wait":
                    float seconds;
                    // Parsing uses the invariant culture, so "0.5" works under any locale; a
                    // missing or bad number prints the usage and lets no time pass.
                    if (arg == null || !float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds))
                        output.WriteLine("wait <seconds>");
                    else Engine.Run(seconds);
                    break;
                case "show":
                    output.Write(Show());
                    break;
                case "quit":
                    Application.Quit();
                    break;
                case "server":
                    Server(arg, parts.Length > 2 ? parts[2] : "");
                    break;
                default:
                    // Any unknown verb prints the list of commands.
                    output.WriteLine("commands: click <object>, press <object>, release, type <object> <text>, key <KeyCode>, wait <seconds>, show, server <word> ..., quit");
                    break;
            }
        }

        /// <summary>
        /// Hands a line to the game server stand-in as its operator would; each word calls one of the hooks the tests
        /// use (StandIn.Server.GameServer), then lets 0.1 s pass.
        /// </summary>
        void Server(string word, string rest)
        {
            // The words after the server verb; first and second are null when absent, while notice
            // takes the whole text instead.
            string[] names = rest.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            string first = names.Length > 0 ? names[0] : null, second = names.Length > 1 ? names[1] : null;
            ushort code;
            bool done;
            switch (word)
            {
                case "kick":
                    // With no code or one that is not a ushort (for example "server kick bob" or
                    // "server kick bob x"), the code defaults to LoggedInElsewhere.
                    if (second == null || !ushort.TryParse(second, out code)) code = StandIn.Server.ErrorCodes.LoggedInElsewhere;
                    done = StandIn.Server.GameServer.Kick(first, code);
                    break;
                case "drop": done = StandIn.Server.GameServer.Disconnect(first); break;
                case "notice": StandIn.Server.GameServer.Announce(rest); done = true; break;
                case "update": done = StandIn.Server.GameServer.CallClient(first, "onUpdateVersion"); break;
                case "befriend": done = StandIn.Server.GameServer.FriendRequestFrom(first, second); break;
                case "invite": done = StandIn.Server.GameServer.InviteFrom(first, second); break;
                case "putout": done = StandIn.Server.GameServer.PutOutFrom(first, second); break;
                case "leave": done = StandIn.Server.GameServer.LeaveRoomFrom(first); break;
                case "unreachable":
                case "reachable":
                    // Both words share one case; the flag becomes true only for "reachable".
                    StandIn.Server.GameServer.Current.Reachable = word == "reachable";
                    done = true;
                    break;
                default:
                    output.WriteLine("server kick <account> [code], drop <account>, notice <text>, update <account>, befriend <from> <to>, "
                        + "invite <from> <to>, putout <master> <member>, leave <account>, unreachable, reachable");
                    // An unknown word returns here, so no time passes.
                    return;
            }
            // A failed hook still lets the settle time run below.
            if (!done) output.WriteLine("server " + word + " " + rest + ": not done (an unknown or offline account? see the log)");
            Engine.Run(SettleSeconds);
        }

        void Click(string name)
        {
            GameObject go = Find(name);
            if (go == null) return;
            tk2dUIItem item = go.GetComponent<tk2dUIItem>();
            // 2D Toolkit items get their own simulated click; any other object gets a click from
            // Unity's EventSystems.
            if (item != null) item.SimulateClick();
            else UnityEngine.EventSystems.ExecuteEvents.Click(go);
            Engine.Run(SettleSeconds);
        }

        /// <summary>The 2D Toolkit button held by `press` until `release`.</summary>
        tk2dUIItem pressed;

        /// <summary>Puts a finger on a 2D Toolkit button and keeps it there (a long press) until `release`.</summary>
        void Press(string name)
        {
            GameObject go = Find(name);
            if (go == null) return;
            tk2dUIItem item = go.GetComponent<tk2dUIItem>();
            if (item == null)
            {
                output.WriteLine("'" + name + "' takes no press");
                return;
            }
            // Any button already held is lifted first, so at most one is held at a time.
            Release();
            // The item is remembered only when SimulatePress reports that the press took hold.
            if (item.SimulatePress()) pressed = item;
            Engine.Run(SettleSeconds);
        }

        /// <summary>Lifts the finger that `press` put down.</summary>
        void Release()
        {
            if (pressed == null) return;
            tk2dUIItem item = pressed;
            // Clearing the field before releasing means a second release finds nothing and does
            // nothing.
            pressed = null;
            item.SimulateRelease();
            Engine.Run(SettleSeconds);
        }

        void Type(string name, string text)
        {
            GameObject go = Find(name);
            if (go == null) return;
            UITextInput_zh input = go.GetComponent<UITextInput_zh>();
            tk2dUIScrollbar slider = go.GetComponent<tk2dUIScrollbar>();
            float value;
            // A slider is set only when the object has no text input and the text parses as a
            // number, so "type Volume 0.5" sets Value to 0.5; non-numeric text for a slider falls
            // through to the "takes no typing" message.
            if (input == null && slider != null && float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value))
            {
                slider.Value = value;
                Engine.Run(SettleSeconds);
                return;
            }
            if (input == null)
            {
                output.WriteLine("'" + name + "' takes no typing");
                return;
            }
            input.Text = text;
            Engine.Run(SettleSeconds);
        }

        void Key(string name)
        {
            KeyCode key;
            // Key names are matched case-insensitively, so "key escape" finds KeyCode.Escape;
            // Enum.TryParse also accepts a number.
            if (name == null || !Enum.TryParse(name, true, out key))
            {
                output.WriteLine("no such key: " + name);
                return;
            }
            Input.Press(key);
            Engine.Run(SettleSeconds);
        }

        /// <summary>An active object by path from the root ("A/B/C") or by name, else null with a message.</summary>
        public GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                output.WriteLine("which object?");
                return null;
            }
            // "name#3" is the third of the objects that answer to the name, in the scene's order.
            int nth = 1;
            int hash = name.LastIndexOf('#');
            // A hash at index 0 is not a suffix, so "#x" stays whole. When the suffix is not an
            // integer, TryParse has set nth to 0, so the else branch restores it to 1. For
            // example, "Button#2" becomes name "Button" with nth 2.
            if (hash > 0 && int.TryParse(name.Substring(hash + 1), out nth)) name = name.Substring(0, hash);
            else nth = 1;
            List<GameObject> active = Engine.SceneObjects().Where(g => g.activeInHierarchy).ToList();
            // Three passes, most specific first: the full path, then a path ending in "/name",
            // then the bare name. A later pass runs only when the earlier ones found nothing.
            List<GameObject> found = active.Where(g => PathOf(g) == name).ToList();
            if (found.Count == 0) found = active.Where(g => PathOf(g).EndsWith("/" + name)).ToList();
            if (found.Count == 0) found = active.Where(g => g.name == name).ToList();
            // An index below 1 ("Button#0") or past the number of matches gives null.
            if (found.Count < nth || nth < 1)
            {
                output.WriteLine("no active object '" + name + "'" + (nth > 1 ? " #" + nth : ""));
                return null;
            }
            return found[nth - 1];
        }

        public static string PathOf(GameObject go)
        {
            string path = go.name;
            // Walks up through the parents, prefixing each name, so OK under Panel under Canvas
            // gives "Canvas/Panel/OK".
            for (Transform t = go.transform.parent; t != null; t = t.parent) path = t.name + "/" + path;
            return path;
        }

        /// <summary>The scene's visible text, one line per text object, by path.</summary>
        public static string Show()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("== " + Engine.LoadedScene);
            foreach (GameObject go in Engine.SceneObjects())
            {
                if (!go.activeInHierarchy) continue;
                Renderer r = go.GetComponent<Renderer>();
                // Inactive objects and objects with a disabled Renderer are skipped; an object
                // with no Renderer is still listed.
                if (r != null && !r.enabled) continue;
                string text = null;
                TextMesh tm = go.GetComponent<TextMesh>();
                if (tm != null) text = tm.text;
                tk2dTextMesh tk = go.GetComponent<tk2dTextMesh>();
                // When an object has both kinds of text, the 2D Toolkit text is the one shown.
                if (tk != null) text = tk.text;
                if (string.IsNullOrEmpty(text)) continue;
                // Newlines are escaped so each object takes exactly one output line.
                sb.AppendLine(PathOf(go) + ": " + text.Replace("\n", "\\n"));
            }
            // GUI labels follow the scene objects, each on its own line.
            foreach (string label in GUILayout.Labels) sb.AppendLine("GUI: " + label.Replace("\n", "\\n"));
            return sb.ToString();
        }
    }
}
