/*
 * Drives the headless game from text commands, one a line, turning each into presses, key events
 * or simulated frames and reporting what a player would see. The constructor resets the engine,
 * can seed the random generator, queues the main menu and runs its first frames. Execute splits a
 * line into a command and its argument and runs it. After any command that runs frames, it appends
 * every exception the engine caught meanwhile. Look prints the active tree and Find resolves the
 * same slash-separated paths back to objects; both name roots through RootName and children
 * through Children, so any path look prints is one that click and hold accept. Press imitates a
 * tap: press down, optional held time, release, OnClick, then a few frames.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// The console a player (or a test) drives the game through: look, click, hold, key, wait and
    /// quit, one command a line. It plays the part of NGUI's camera and of the screen.
    /// </summary>
    public class GameConsole
    {
        /// <summary>Frames run after every command, so what it started gets going.</summary>
        public const int FramesPerCommand = 3;

        /// <summary>
        /// Set by the quit command. It is also set after any frame-running command once the game
        /// has called Application.Quit, which sets Engine.QuitRequested.
        /// </summary>
        public bool Quit { get; private set; }

        /// <summary>Starts the game afresh: the engine, the scene table, the main menu and its analytics object.</summary>
        public GameConsole(int? seed = null)
        {
            Engine.Reset();
            // The generator is reseeded only when a seed is given, so two consoles built with the
            // same seed draw the same numbers from the menu's first frame on.
            if (seed.HasValue) UnityEngine.Random.InitState(seed.Value);
            Scenes.Register();
            Engine.LoadScene(Scenes.MainMenu);
            // The first scene's analytics object, kept through the scenes after it.
            UnityEngine.Object.DontDestroyOnLoad(new GameObject("GoogleAnalyticsV4").AddComponent<GoogleAnalyticsV4>());
            // LoadScene only queued the menu; the first of these frames builds it before its
            // behaviours' Start and Update run.
            Engine.Step(FramesPerCommand);
        }

        /// <summary>Runs one command line and returns what it prints.</summary>
        public string Execute(string line)
        {
            line = line.Trim();
            // Blank lines and lines starting with # print nothing and run no frames, so command
            // scripts can carry comments.
            if (line.Length == 0 || line.StartsWith("#")) return "";
            int space = line.IndexOf(' ');
            string command = space < 0 ? line : line.Substring(0, space);
            // The argument is everything after the first space, trimmed: "click Menu/Play" gives
            // command click and rest Menu/Play.
            string rest = space < 0 ? "" : line.Substring(space + 1).Trim();
            // The errors already logged are counted now, so only exceptions raised during this
            // command's frames are reported.
            int errors = Engine.Errors.Count;
            string output;
            switch (command)
            {
                case "look":
                    // look returns at once, so it runs no frames and reports no errors.
                    return Look();
                case "click":
                    output = Press(rest, 0f);
                    break;
                case "hold":
                    // Seconds are taken after the last space, so names in the path may hold
                    // spaces: "hold Root/Big Button 1.5" gives path Root/Big Button and 1.5
                    // seconds.
                    int last = rest.LastIndexOf(' ');
                    float seconds;
                    if (last < 0 || !float.TryParse(rest.Substring(last + 1), NumberStyles.Float, CultureInfo.InvariantCulture, out seconds))
                        return "usage: hold PATH SECONDS";
                    output = Press(rest.Substring(0, last).Trim(), seconds);
                    break;
                case "key":
                    KeyCode key;
                    // Names match case-insensitively, so "key escape" finds Escape; Enum.TryParse
                    // also accepts a number here.
                    if (!Enum.TryParse(rest, true, out key)) return "no key " + rest;
                    Input.PressKey(key);
                    Engine.Step(FramesPerCommand);
                    output = "key " + key;
                    break;
                case "wait":
                    float wait;
                    if (!float.TryParse(rest, NumberStyles.Float, CultureInfo.InvariantCulture, out wait)) return "usage: wait SECONDS";
                    // Run rounds the seconds up to whole frames, at least one, so the simulated
                    // time that passes can be slightly more than asked.
                    Engine.Run(wait);
                    output = "waited " + wait.ToString(CultureInfo.InvariantCulture) + "s";
                    break;
                case "quit":
                    Quit = true;
                    return "bye";
                default:
                    return "unknown command " + command + " (look, click PATH, hold PATH SECONDS, key NAME, wait SECONDS, quit)";
            }
            // A call to Application.Quit made during this command's frames also ends the console.
            if (Engine.QuitRequested) Quit = true;
            var sb = new StringBuilder(output);
            // Each exception caught since the count above becomes one line of the form error:
            // Type: message.
            foreach (Exception e in Engine.Errors.Skip(errors)) sb.Append("\nerror: " + e.GetType().Name + ": " + e.Message);
            return sb.ToString();
        }

        // ---- look ----

        /// <summary>The tree of what a player would see: texts, sprites and clickables, by path.</summary>
        public string Look()
        {
            var sb = new StringBuilder();
            // Every root is described at depth 0 under its RootName, and the last newline is
            // trimmed off.
            foreach (GameObject root in Roots()) Describe(root, RootName(root), 0, sb);
            return sb.ToString().TrimEnd('\n');
        }

        /// <summary>Writes the object if it or something under it shows anything; false when nothing does.</summary>
        private bool Describe(GameObject go, string path, int depth, StringBuilder sb)
        {
            // Inactive objects and everything under them are left out, just as Press refuses them.
            if (!go.activeInHierarchy) return false;
            var own = new StringBuilder();
            foreach (Component c in go.GetComponents<Component>())
            {
                string shown = Shows(c);
                if (shown != null) own.Append(' ').Append(shown);
            }
            // Only a UIButton can mark an object disabled; every other kind of clickable always
            // shows [click].
            if (IsClickable(go)) own.Append(Enabled(go) ? " [click]" : " [disabled]");
            // Things on the map (tk2d) show where they stand.
            if (own.Length > 0 && (go.GetComponent<tk2dBaseSprite>() != null || go.GetComponent<tk2dUIItem>() != null))
                own.Append(string.Format(CultureInfo.InvariantCulture, " @{0:0.##},{1:0.##}", go.transform.position.x, go.transform.position.y));
            var children = new StringBuilder();
            // Children are written into their own buffer first, so the parent knows whether
            // anything below it shows before it writes itself.
            foreach (var child in Children(go)) Describe(child.Value, path + "/" + child.Key, depth + 1, children);
            // An object with nothing of its own and no shown descendants is dropped and reports
            // false, but a root is always printed.
            if (own.Length == 0 && children.Length == 0 && depth > 0) return false;
            // Each line is indented two spaces a level and carries the full path, ready to pass to
            // click.
            sb.Append(new string(' ', depth * 2)).Append(path).Append(own).Append('\n').Append(children);
            return true;
        }

        private static string Shows(Component c)
        {
            if (c is UILabel) return "label \"" + ((UILabel)c).text + "\"";
            if (c is tk2dTextMesh) return "text \"" + ((tk2dTextMesh)c).text + "\"";
            if (c is UnityEngine.UI.Text) return "text \"" + ((UnityEngine.UI.Text)c).text + "\"";
            if (c is UISprite && !string.IsNullOrEmpty(((UISprite)c).spriteName)) return "sprite " + ((UISprite)c).spriteName;
            if (c is tk2dBaseSprite && !string.IsNullOrEmpty(((tk2dBaseSprite)c).spriteName)) return "sprite " + ((tk2dBaseSprite)c).spriteName;
            return null;
        }

        private static bool IsClickable(GameObject go)
        {
            // Any component with a parameterless OnClick counts, so scripts that only handle the
            // OnClick message are listed as clickable.
            return go.GetComponents<Component>().Any(c => c is UIButton || c is tk2dUIItem || c is UIToggle || HasMethod(c, "OnClick"));
        }

        private static bool Enabled(GameObject go)
        {
            UIButton button = go.GetComponent<UIButton>();
            return button == null || button.isEnabled;
        }

        private static bool HasMethod(Component c, string name)
        {
            // Walks from the component's type up to, but not including, MonoBehaviour, and looks
            // at each level's own methods. Private methods are included, since SendMessage reaches
            // them.
            for (Type t = c.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                if (t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Any(m => m.Name == name && m.GetParameters().Length == 0 && !m.IsAbstract))
                    return true;
            return false;
        }

        // ---- paths ----

        private static List<GameObject> Roots()
        {
            // The roots are all Transforms without a parent; RootName calls this again and numbers
            // roots by their place in the list.
            return UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.parent == null).Select(t => t.gameObject).ToList();
        }

        private static string RootName(GameObject root)
        {
            List<GameObject> same = Roots().Where(r => r.name == root.name).ToList();
            int i = same.IndexOf(root);
            // The first root of a name keeps it plain and later ones get #2, #3 in list order. An
            // index of -1, meaning root was not found, also keeps the plain name.
            return i <= 0 ? root.name : root.name + "#" + (i + 1);
        }

        /// <summary>The children by path segment: a name, with #2, #3, ... for later siblings of the same name.</summary>
        private static List<KeyValuePair<string, GameObject>> Children(GameObject go)
        {
            var result = new List<KeyValuePair<string, GameObject>>();
            var seen = new Dictionary<string, int>();
            for (int i = 0; i < go.transform.childCount; i++)
            {
                GameObject child = go.transform.GetChild(i).gameObject;
                int n;
                // Counts each name as it recurs: three children named Item become Item, Item#2 and
                // Item#3.
                seen[child.name] = n = seen.TryGetValue(child.name, out n) ? n + 1 : 1;
                result.Add(new KeyValuePair<string, GameObject>(n == 1 ? child.name : child.name + "#" + n, child));
            }
            return result;
        }

        /// <summary>The active object at a path that look prints, or null.</summary>
        public static GameObject Find(string path)
        {
            string[] parts = path.Split('/');
            // The first segment is matched against each root's numbered name, and each further one
            // against a child key. The loop ends with null at the first segment that matches
            // nothing.
            GameObject current = Roots().FirstOrDefault(r => RootName(r) == parts[0]);
            for (int i = 1; i < parts.Length && current != null; i++)
                current = Children(current).Where(c => c.Key == parts[i]).Select(c => c.Value).FirstOrDefault();
            return current;
        }

        // ---- press ----

        /// <summary>What NGUI's camera does on a tap (or a press held for some seconds).</summary>
        private string Press(string path, float holdSeconds)
        {
            GameObject go = Find(path);
            // Children includes inactive objects, so Find can return one, and activity is checked
            // again here.
            if (go == null || !go.activeInHierarchy) return "no active object " + path;
            if (!Enabled(go)) return "disabled " + path;
            // Press down goes both by message and to every tk2dUIItem, and release goes the same
            // way. DontRequireReceiver lets objects without a handler take the messages silently.
            go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
            foreach (tk2dUIItem item in go.GetComponents<tk2dUIItem>()) item.Press(true);
            // Holding runs simulated frames between press and release, so code that times a long
            // press sees the button held.
            if (holdSeconds > 0) Engine.Run(holdSeconds);
            go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
            foreach (tk2dUIItem item in go.GetComponents<tk2dUIItem>()) item.Press(false);
            go.SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver);
            Engine.Step(FramesPerCommand);
            return (holdSeconds > 0 ? "held " : "clicked ") + path;
        }
    }
}
