// The user's input lines, one action a line (README): frames, key, hold, release, mouse, click, call,
// type, show, texts. What a Unity button or field does is a call of a component's public method.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace HeadlessPlayer
{
    /// <summary>
    /// Static front end for the player: each input line is turned into simulated input, engine
    /// frames, reflection calls or console output.
    /// </summary>
    public static class Commands
    {
        /// <summary>
        /// Numbers on command lines parse and print with the invariant culture, so "0.5" means the
        /// same on every machine.
        /// </summary>
        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        /// <summary>
        /// Splits the line with Tokens and dispatches on the first word. Any exception is caught
        /// and printed, including a missing argument that indexes past the token list, so one bad
        /// line never ends the run.
        /// </summary>
        public static void Run(string line)
        {
            List<string> t = Tokens(line);
            // Blank lines and lines whose first word starts with '#' do nothing.
            if (t.Count == 0 || t[0].StartsWith("#")) return;
            try
            {
                switch (t[0])
                {
                    case "frames": Frames(int.Parse(t[1])); break;
                    // The key goes down for one frame and up in the next, so the game sees a press
                    // and a release in separate frames: "key 1" holds Alpha1 for one frame.
                    case "key": Input.HostHold(Key(t[1])); Frames(1); Input.HostRelease(Key(t[1])); Frames(1); break;
                    case "hold": Input.HostHold(Key(t[1])); break;
                    case "release": Input.HostRelease(Key(t[1])); break;
                    // Sets both the mouse position and the event system's pointer-over object from
                    // UiAt, so hover-driven UI reacts without a real pointer raycast; z is always
                    // 0.
                    case "mouse": Vector3 at = new Vector3(float.Parse(t[1], Inv), float.Parse(t[2], Inv), 0); Input.HostMousePosition(at); UnityEngine.EventSystems.EventSystem.HostPointerOver = UiAt(at); break;
                    // The button number is an int, pressed and released across two frames like
                    // "key".
                    case "click": int b = int.Parse(t[1]); Input.HostMouseHold(b); Frames(1); Input.HostMouseRelease(b); Frames(1); break;
                    case "call": Call(t); break;
                    // The field is the second word; the rest is joined with single spaces, so runs
                    // of blanks collapse unless the text was quoted.
                    case "type": Type(t[1], string.Join(" ", t.Skip(2))); break;
                    case "show": Show(Find(t[1])); break;
                    case "texts": Texts(); break;
                    default: Console.WriteLine("Unknown command: " + t[0]); break;
                }
            }
            catch (Exception e)
            {
                // Reflection wraps an invoked method's own exception in TargetInvocationException;
                // unwrapping prints the game's error rather than the wrapper.
                if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
                // Only the first four lines of the exception text are shown, the message and the
                // top of the stack.
                Console.WriteLine("Error: " + string.Join("\n", e.ToString().Split('\n').Take(4)));
            }
        }

        // The UI element under the cursor, as the canvas raycast finds it: an active Graphic whose rect holds the point,
        // of those that a grid lays out on the screen or the game places itself (blank placeholders have no place).
        static GameObject UiAt(Vector3 p) => UnityEngine.Object.FindObjectsOfType<Graphic>().LastOrDefault(g => g.raycastTarget && g.transform is RectTransform r
            && (g.GetComponentInParent<UiGrid>() != null || g.GetComponent<ModuleWarningGUI>() != null || g.GetComponentInParent<StorageIcon>() != null)
            && Mathf.Abs(p.x - r.position.x - r.rect.center.x) <= r.rect.width / 2 && Mathf.Abs(p.y - r.position.y - r.rect.center.y) <= r.rect.height / 2)?.gameObject;

        /// <summary>
        /// Steps the engine n frames; zero or a negative n runs none.
        /// </summary>
        public static void Frames(int n) { for (int i = 0; i < n; i++) EngineHost.Frame(); }

        // Words split at blanks; "quoted words" stay one.
        static List<string> Tokens(string line)
        {
            var r = new List<string>();
            int i = 0;
            while (i < line.Length)
            {
                if (char.IsWhiteSpace(line[i])) { i++; continue; }
                int end;
                // A quoted word runs to the next quote, or to the end of the line if it is never
                // closed. The quotes are dropped, and "" gives an empty word. For example, call
                // "Main Menu" X.Y gives call, Main Menu and X.Y.
                if (line[i] == '"') { end = line.IndexOf('"', i + 1); if (end < 0) end = line.Length; r.Add(line.Substring(i + 1, end - i - 1)); i = end + 1; continue; }
                end = i; while (end < line.Length && !char.IsWhiteSpace(line[end])) end++;
                r.Add(line.Substring(i, end - i)); i = end;
            }
            return r;
        }

        public static KeyCode Key(string name)
        {
            // A lone digit maps to the AlphaN key because enum names can't be digits. Other names
            // parse case-insensitively, so "space" gives Space; an unknown name throws.
            if (name.Length == 1 && char.IsDigit(name[0])) return (KeyCode)Enum.Parse(typeof(KeyCode), "Alpha" + name);
            return (KeyCode)Enum.Parse(typeof(KeyCode), name, true);
        }

        // A scene object by name (with a component of the type named, if given): active ones first, then inactive
        // ones; or by its path, "Root/Child".
        public static GameObject Find(string name, string typeName = null)
        {
            GameObject found = null;
            // Scans every loaded object, inactive ones included, but skips anything under the
            // prefab holder. A later match replaces the current one only when it is active and the
            // current one is not, so the first active match wins, else the first inactive one.
            foreach (GameObject go in Resources.FindObjectsOfTypeAll<GameObject>())
                if (go.name == name && go.transform.root != Scene.PrefabHolder.transform && (found == null || (go.activeInHierarchy && !found.activeInHierarchy))
                    && (typeName == null || go.GetComponents<Component>().Any(x => x.GetType().Name == typeName))) found = go;
            // Else the entry that shows it: the holder of an active Text with that text (a list entry, a button).
            if (found == null) found = UnityEngine.Object.FindObjectsOfType<Text>().FirstOrDefault(x => x.text == name && x.transform.parent != null)?.transform.parent.gameObject;
            // The path form is tried last.
            if (found == null && name.Contains('/')) found = GameObject.Find(name);
            if (found == null) throw new ArgumentException("No object named " + name);
            return found;
        }

        static void Call(List<string> t)
        {
            // The third word is split at its last dot: "SpawnWindow.Open" gives type SpawnWindow
            // and method Open. The type name matches the component's short class name.
            int dot = t[2].LastIndexOf('.');
            string typeName = t[2].Substring(0, dot), method = t[2].Substring(dot + 1);
            // Passing the type name makes Find skip same-named objects that lack the component.
            GameObject go = Find(t[1], typeName);
            Component c = go.GetComponents<Component>().FirstOrDefault(x => x.GetType().Name == typeName);
            if (c == null) throw new ArgumentException(t[1] + " has no " + typeName);
            string[] args = t.Skip(3).ToArray();
            // Takes the first public instance method of that name that can take the given number
            // of arguments once its remaining parameters are optional. For example, two words
            // match Foo(int a, bool b = false, int c = 0), and b and c get their defaults at the
            // next step.
            MethodInfo m = c.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
                .FirstOrDefault(x => x.Name == method && x.GetParameters().Length >= args.Length && x.GetParameters().Skip(args.Length).All(p => p.IsOptional));
            if (m == null) throw new ArgumentException(typeName + " has no public method " + method + " with " + args.Length + " arguments");
            ParameterInfo[] ps = m.GetParameters();
            object[] values = new object[ps.Length];
            for (int i = 0; i < ps.Length; i++) values[i] = i < args.Length ? Convert(args[i], ps[i].ParameterType) : ps[i].DefaultValue;
            object result = m.Invoke(c, values);
            // Only methods that return something print a result, formatted by Format.
            if (m.ReturnType != typeof(void)) Console.WriteLine("-> " + Format(result));
        }

        /// <summary>
        /// Converts one argument word by the parameter's type. The order matters: "null" is only
        /// read as null after string, bool, enum and Vector3 have had their turn.
        /// </summary>
        static object Convert(string s, System.Type type)
        {
            if (type == typeof(string)) return s;
            if (type == typeof(bool)) return bool.Parse(s);
            if (type.IsEnum) return Enum.Parse(type, s, true);
            // A Vector3 is written "x,y,z" with no blanks, for example 1,0,2.5.
            if (type == typeof(Vector3)) { float[] v = s.Split(',').Select(x => float.Parse(x, Inv)).ToArray(); return new Vector3(v[0], v[1], v[2]); }
            if (s == "null" && !type.IsValueType) return null;
            if (type == typeof(GameObject)) return s == "null" ? null : Find(s);
            // A component argument is found through its object's name; GetComponent gives null if
            // that object lacks one.
            if (typeof(Component).IsAssignableFrom(type)) return s == "null" ? null : Find(s).GetComponent(type);
            return System.Convert.ChangeType(s, type, Inv);
        }

        static void Type(string name, string text)
        {
            InputField field = Find(name).GetComponent<InputField>();
            field.text = text;
            // After setting the text, onEndEdit is invoked by hand so listeners run as if the user
            // had finished typing.
            field.onEndEdit.Invoke(text);
        }

        public static void Show(GameObject go)
        {
            string path = go.name;
            // Builds the full path by walking parents up to the root, giving for example
            // Root/Panel/Button.
            for (Transform p = go.transform.parent; p != null; p = p.parent) path = p.name + "/" + path;
            Console.WriteLine(path + (go.activeInHierarchy ? "" : " (inactive)") + " at " + go.transform.position);
            foreach (Component c in go.GetComponents<Component>())
            {
                Console.WriteLine("  " + c.GetType().Name);
                foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
                    Console.WriteLine("    " + f.Name + " = " + Format(f.GetValue(c)));
            }
        }

        static string Format(object v)
        {
            // Unity objects are tested first because a destroyed one compares false while not
            // being a C# null; live ones print their name.
            if (v is UnityEngine.Object o) return o ? o.name : "null";
            if (v == null) return "null";
            // Strings are tested before IEnumerable, since a string would otherwise print as a
            // list of characters.
            if (v is string s) return "\"" + s + "\"";
            // Collections show their count and at most eight items, each formatted recursively:
            // ten items print as "[10] " plus eight items and ", ...".
            if (v is IEnumerable e) { var items = e.Cast<object>().ToList(); return "[" + items.Count + "] " + string.Join(", ", items.Take(8).Select(Format)) + (items.Count > 8 ? ", ..." : ""); }
            return System.Convert.ToString(v, Inv);
        }

        // What the screen shows: every active UI Text with something in it.
        public static void Texts()
        {
            // Only active Text components are returned, in no guaranteed order.
            foreach (Text text in UnityEngine.Object.FindObjectsOfType<Text>())
                if (!string.IsNullOrEmpty(text.text)) Console.WriteLine(text.name + ": " + text.text);
        }
    }
}
