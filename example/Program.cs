// The host program: plays Unity's part. It registers the two scenes, then reads commands, one a
// line, from standard input ('#' starts a comment), echoes each and runs it. What a command causes
// is printed by the engine stand-in and the scripts.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    public static void Main(string[] args)
    {
        Console.OutputEncoding = Encoding.UTF8;
        Screen.width = 1280;
        Screen.height = 720;
        Scenes.Register();
        string line;
        while ((line = Console.In.ReadLine()) != null)
            Commands.Run(line);
    }
}

/// <summary>
/// The command interpreter, shared by Main and the tests. Object names may hold spaces, written plain or in
/// quotes. Input commands (mouse, touch, key) set the input for the coming frames and run none themselves;
/// drag runs N frames with the button held, then one release frame.
/// </summary>
public static class Commands
{
    static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
    const BindingFlags AnyInstance = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;

    public static void Run(string line)
    {
        int hash = line.IndexOf('#');
        if (hash >= 0) line = line.Substring(0, hash);
        line = line.Trim();
        if (line.Length == 0) return;
        Console.WriteLine("> " + line);
        try
        {
            Execute(Tokenize(line));
        }
        catch (Exception e)
        {
            // Reflection wraps an exception thrown inside an invoked method; unwrapping it reports
            // the script's own error rather than the wrapper.
            if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
            // A plain Exception is one this interpreter threw itself, so only its message is
            // shown; any other type keeps its name, so 'frames abc' prints 'FormatException: ' and
            // then the message.
            Console.WriteLine("[error] " + (e.GetType() == typeof(Exception) ? "" : e.GetType().Name + ": ") + e.Message);
        }
    }

    /// <summary>
    /// t is never empty here: Run returns on a blank line, and Tokenize yields at least one token
    /// for any other text, even for a line holding only two quotes.
    /// </summary>
    static void Execute(List<string> t)
    {
        // Only the command word ignores case; arguments keep their case because object names are
        // compared exactly.
        string cmd = t[0].ToLowerInvariant();
        // A missing argument surfaces as an ArgumentOutOfRangeException from a[i], which Run
        // prints as an error line.
        var a = t.Skip(1).ToList();
        switch (cmd)
        {
            case "load":
                // The scene name is the rest of the line, so a name with spaces needs no quotes.
                SceneManager.LoadScene(Rest(a, 0));
                // One frame runs right after the load, so the next command meets the scene after
                // that frame rather than before any frame has run.
                Host.RunFrames(1);
                break;
            case "frames": Host.RunFrames(int.Parse(a[0], Inv)); break;
            case "seconds": Host.RunSeconds(float.Parse(a[0], Inv)); break;
            case "fps": Host.frameRate = float.Parse(a[0], Inv); break;
            // Enum names match ignoring case, so 'german' and 'German' both work; Enum.Parse also
            // accepts a numeric string.
            case "language": Application.systemLanguage = (SystemLanguage)Enum.Parse(typeof(SystemLanguage), a[0], true); break;
            case "bundle": Application.bundleIdentifier = a[0]; break;
            case "online":
                // Any word other than yes, true or on means offline.
                Application.internetReachability = Yes(a[0]) ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;
                break;
            case "device": SystemInfo.deviceType = (DeviceType)Enum.Parse(typeof(DeviceType), a[0], true); break;
            case "set": Set(a); break;
            case "send": Send(a); break;
            case "call": Call(a); break;
            case "mouse":
                // Only the position changes unless 'down' or 'up' follows, so a move after 'mouse
                // x y down' keeps the button held.
                Input.mousePosition = new Vector3(F(a[0]), F(a[1]), 0);
                if (a.Count > 2 && a[2] == "down") Input.mouseHeld = true;
                // 'up' clears the held state and sets the release flag, which is what Drag also
                // does for its last frame.
                if (a.Count > 2 && a[2] == "up") { Input.mouseHeld = false; Input.mouseUp = true; }
                break;
            // Arguments are the start x and y, the end x and y, then the number of held frames.
            case "drag": Drag(F(a[0]), F(a[1]), F(a[2]), F(a[3]), int.Parse(a[4], Inv)); break;
            case "touch": SetTouch(a); break;
            // Each key command adds one more key to Input.keysUp, so several key commands before a
            // frame add several keys.
            case "key": Input.keysUp.Add((KeyCode)Enum.Parse(typeof(KeyCode), a[0], true)); break;
            case "tap": Tap(a[0]); break;
            case "pause": Host.Pause(true); break;
            case "resume": Host.Pause(false); break;
            case "print": Print(Need(Rest(a, 0))); break;
            case "prefs": Prefs(); break;
            default: Console.WriteLine("[error] unknown command: " + t[0]); break;
        }
    }

    // ------------------------------------------------------------ input

    static void Drag(float x1, float y1, float x2, float y2, int n)
    {
        for (int i = 0; i < n; i++)
        {
            // Linear steps that include both ends: with n = 3 from x 0 to 100 the frames see 0, 50
            // and 100, and with n = 1 the only frame is already at the end point.
            float f = n == 1 ? 1f : i / (float)(n - 1);
            Input.mousePosition = new Vector3(x1 + (x2 - x1) * f, y1 + (y2 - y1) * f, 0);
            Input.mouseHeld = true;
            Host.RunFrames(1);
        }
        // The release frame.
        Input.mouseHeld = false;
        // The position is left at the end point, so the release happens where the drag ended; with
        // n = 0 no held frames run and the release happens at the old mouse position.
        Input.mouseUp = true;
        Host.RunFrames(1);
    }

    static void SetTouch(List<string> a)
    {
        // 'touch none' clears every touch; any other form replaces the earlier touches with a
        // single touch on finger 0.
        if (a[0] == "none")
        {
            Input.touches = new Touch[0];
            return;
        }
        var touch = new Touch();
        touch.fingerId = 0;
        touch.position = new Vector2(F(a[0]), F(a[1]));
        // The phase is read by name, ignoring case, so 'began' or 'Moved' both work.
        touch.phase = (TouchPhase)Enum.Parse(typeof(TouchPhase), a[2], true);
        // The delta is optional and needs both x and y; with only one extra number it stays zero
        // and that number is ignored.
        touch.deltaPosition = a.Count > 4 ? new Vector2(F(a[3]), F(a[4])) : new Vector2(0, 0);
        Input.touches = new[] { touch };
    }

    /// <summary>The user taps the delivered notification: its scheduled extras go to the agent.</summary>
    static void Tap(string id)
    {
        // Searches the recorded Java calls from newest to oldest, so a rescheduled id uses its
        // latest extras; the id is args[0] compared as text, args[5] holds the extras, and calls
        // with fewer than six arguments are passed over.
        var found = AndroidJavaObject.calls.LastOrDefault(c => c.method == "scheduleNotification"
            && c.args != null && c.args.Length > 5 && Convert.ToString(c.args[0], Inv) == id);
        if (found == null)
        {
            Console.WriteLine("[tap] no notification was scheduled under id " + id);
            return;
        }
        // GameObject.Find is given the listener's new object name, not the scene name
        // 'Notifications'.
        var agent = GameObject.Find("NativeNotificationAgent");
        if (agent == null)
        {
            Console.WriteLine("[tap] no NativeNotificationAgent object to deliver to");
            return;
        }
        Console.WriteLine("[tap] notification " + id + " extras " + found.args[5]);
        // The extras are sent as text, whatever type was recorded.
        agent.SendMessage("NotificationClicked", Convert.ToString(found.args[5], Inv));
    }

    // ------------------------------------------------------------ set / send / call

    static void Set(List<string> a)
    {
        // At least two tokens must remain after the object name, the member and the value; the
        // value is the rest of the line, so text with spaces needs no quotes.
        var go = TakeObject(a, 2, out int used);
        string name = a[used];
        string text = Rest(a, used + 1);
        // Components are tried in order; the first one with a public instance field of that name,
        // or failing that a writable public property, takes the value, and no later component is
        // touched.
        foreach (var comp in go.GetComponents<Component>())
        {
            var type = comp.GetType();
            var field = type.GetField(name, BindingFlags.Public | BindingFlags.Instance);
            var prop = field == null ? type.GetProperty(name, BindingFlags.Public | BindingFlags.Instance) : null;
            if (field == null && (prop == null || !prop.CanWrite)) continue;
            // A value that cannot be read as the member's type throws here, so nothing is written
            // and Run prints the error.
            object value = ParseOrThrow(text, field != null ? field.FieldType : prop.PropertyType);
            if (field != null) field.SetValue(comp, value); else prop.SetValue(comp, value);
            Console.WriteLine("[set] " + go.name + "." + type.Name + "." + name + " = " + Short(value, 1));
            return;
        }
        Console.WriteLine("[error] no component of " + go.name + " has a public field " + name);
    }

    static object ParseOrThrow(string text, Type type)
    {
        if (!TryParse(text, type, out object v)) throw new Exception("cannot read '" + text + "' as " + type.Name);
        return v;
    }

    static void Send(List<string> a)
    {
        // Only the message name has to follow the object; any tokens after it form a single
        // argument.
        var go = TakeObject(a, 1, out int used);
        string message = a[used];
        if (a.Count <= used + 1)
        {
            Console.WriteLine("[send] " + go.name + " " + message);
            go.SendMessage(message);
            return;
        }
        string text = Rest(a, used + 1);
        // The raw text is the fallback: 'send Menu Pick 3' passes the int 3 if a MonoBehaviour has
        // a one-parameter method Pick(int), and otherwise the string "3".
        object arg = text;
        // The argument is read as the receiving method's parameter type.
        foreach (var mb in go.GetComponents<MonoBehaviour>())
        {
            // Only the first one-parameter method of that name on each MonoBehaviour is tried, and
            // the first component whose parse succeeds decides the argument's type.
            var m = mb.GetType().GetMethods(AnyInstance).FirstOrDefault(x => x.Name == message && x.GetParameters().Length == 1);
            if (m != null && TryParse(text, m.GetParameters()[0].ParameterType, out object v)) { arg = v; break; }
        }
        Console.WriteLine("[send] " + go.name + " " + message + "(" + Short(arg, 1) + ")");
        go.SendMessage(message, arg);
    }

    /// <summary>
    /// Tries the object's components in order and then the GameObject itself; the first public
    /// overload whose parameter count equals the argument count and whose arguments all parse is
    /// the one invoked.
    /// </summary>
    static void Call(List<string> a)
    {
        var go = TakeObject(a, 1, out int used);
        string method = a[used];
        // Each remaining token is one argument, so a string argument with spaces must be quoted.
        var args = a.Skip(used + 1).ToList();
        var targets = new List<object>(go.GetComponents<Component>());
        targets.Add(go);
        foreach (var target in targets)
        {
            // Overloads without array parameters first, so one texture name is not read as a list.
            var candidates = target.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
                .Where(m => m.Name == method && m.GetParameters().Length == args.Count)
                .OrderBy(m => m.GetParameters().Count(p => p.ParameterType.IsArray));
            foreach (var m in candidates)
            {
                var ps = m.GetParameters();
                var values = new object[ps.Length];
                bool ok = true;
                // Stops at the first argument that fails; the remaining values stay unset, but
                // that overload is then skipped anyway.
                for (int i = 0; i < ps.Length && ok; i++)
                    ok = TryParse(args[i], ps[i].ParameterType, out values[i]);
                if (!ok) continue;
                string shown = go.name + "." + target.GetType().Name + "." + method + "(" + string.Join(", ", values.Select(v => Short(v, 1))) + ")";
                // An IEnumerator returned by a MonoBehaviour method is run as a coroutine; one
                // returned on the GameObject is printed as an ordinary return value.
                bool routine = typeof(IEnumerator).IsAssignableFrom(m.ReturnType) && target is MonoBehaviour;
                Console.WriteLine("[call] " + shown + (routine ? " as a coroutine" : ""));
                object result;
                try
                {
                    // Invoking an iterator method runs none of its body yet; the body starts
                    // inside StartCoroutine.
                    result = m.Invoke(target, values);
                }
                catch (TargetInvocationException e)
                {
                    // A script exception is printed as [exception] and ends the command; no
                    // further overload or target is tried.
                    var inner = e.InnerException ?? e;
                    Console.WriteLine("[exception] " + inner.GetType().Name + ": " + inner.Message);
                    return;
                }
                if (routine)
                    ((MonoBehaviour)target).StartCoroutine((IEnumerator)result);
                else if (m.ReturnType != typeof(void))
                    Console.WriteLine("[call] returned " + Short(result, 1));
                return;
            }
        }
        Console.WriteLine("[error] no public method " + method + " with " + args.Count + " argument(s) that fit, on " + go.name);
    }

    // ------------------------------------------------------------ values

    static bool TryParse(string s, Type t, out object v)
    {
        v = null;
        // Outer double quotes are removed; a lone '"' is kept because the length must exceed one.
        if (s.Length > 1 && s.StartsWith("\"") && s.EndsWith("\"")) s = s.Substring(1, s.Length - 2);
        // Parameters of type object take the text unchanged.
        if (t == typeof(string) || t == typeof(object)) { v = s; return true; }
        // The out value is written even when parsing fails, so callers go only by the returned
        // bool.
        if (t == typeof(int)) { bool ok = int.TryParse(s, NumberStyles.Integer, Inv, out int i); v = i; return ok; }
        if (t == typeof(long)) { bool ok = long.TryParse(s, NumberStyles.Integer, Inv, out long l); v = l; return ok; }
        if (t == typeof(float)) { bool ok = float.TryParse(s, NumberStyles.Float, Inv, out float f); v = f; return ok; }
        if (t == typeof(double)) { bool ok = double.TryParse(s, NumberStyles.Float, Inv, out double d); v = d; return ok; }
        if (t == typeof(bool))
        {
            string l = s.ToLowerInvariant();
            // Booleans accept true, yes or 1 and false, no or 0 in any case; 'on' is rejected
            // here, unlike in the online command.
            if (l == "true" || l == "yes" || l == "1") { v = true; return true; }
            if (l == "false" || l == "no" || l == "0") { v = false; return true; }
            return false;
        }
        if (t.IsEnum)
        {
            // Numeric text is refused, so '3' never becomes an enum member by its number, and an
            // int overload of the same method can take it instead.
            if (int.TryParse(s, out _)) return false;
            foreach (var name in Enum.GetNames(t))
                if (string.Equals(name, s, StringComparison.OrdinalIgnoreCase)) { v = Enum.Parse(t, name); return true; }
            return false;
        }
        if (t == typeof(Color))
        {
            var c = ParseColor(s);
            v = c ?? default(Color);
            return c.HasValue;
        }
        if (t == typeof(Vector3) || t == typeof(Vector2))
        {
            // Comma-separated floats: '1,2' gives Vector3(1, 2, 0), a third value is read but
            // dropped for a Vector2, values past the third are not read, and '5' fails because at
            // least two are needed.
            var p = s.Split(',');
            var f = new float[3];
            for (int i = 0; i < p.Length && i < 3; i++)
                if (!float.TryParse(p[i], NumberStyles.Float, Inv, out f[i])) return false;
            if (t == typeof(Vector3)) v = new Vector3(f[0], f[1], f[2]); else v = new Vector2(f[0], f[1]);
            return p.Length >= 2;
        }
        if (t.IsArray)
        {
            // Elements are split on commas, trimmed and parsed by this same method, so 'a, b'
            // gives two strings; empty text gives an empty array, and one bad element fails the
            // whole array.
            var parts = s.Length == 0 ? new string[0] : s.Split(',');
            var arr = Array.CreateInstance(t.GetElementType(), parts.Length);
            for (int i = 0; i < parts.Length; i++)
            {
                if (!TryParse(parts[i].Trim(), t.GetElementType(), out object e)) return false;
                arr.SetValue(e, i);
            }
            v = arr;
            return true;
        }
        if (typeof(UnityEngine.Object).IsAssignableFrom(t))
        {
            // 'null' succeeds with a null reference.
            if (s == "null") return true;
            // GameObject and Component parameters are looked up through Find by object name; a
            // Component also needs the named object to carry a component of the parameter's type.
            if (t == typeof(GameObject)) { v = Find(s); return v != null; }
            if (typeof(Component).IsAssignableFrom(t))
            {
                var go = Find(s);
                if (go == null) return false;
                var c = go.GetComponent(t);
                v = c;
                return c != null;
            }
            // Other asset types come from Scenes.art by name and must fit the parameter type, so a
            // material's name is not accepted where a texture is expected.
            if (Scenes.art.TryGetValue(s, out UnityEngine.Object o) && t.IsInstanceOfType(o)) { v = o; return true; }
            return false;
        }
        return false;
    }

    /// <summary>
    /// Colour names are tried first, ignoring case; otherwise the text must be 3 or 4
    /// comma-separated floats with alpha defaulting to 1, so '1,0,0' is opaque red and '1,0,0,0.5'
    /// is half-transparent red; any other count or a bad number gives null.
    /// </summary>
    static Color? ParseColor(string s)
    {
        switch (s.ToLowerInvariant())
        {
            case "white": return Color.white;
            case "black": return Color.black;
            case "red": return Color.red;
            case "green": return Color.green;
            case "blue": return Color.blue;
            case "yellow": return Color.yellow;
            case "clear": return Color.clear;
        }
        var p = s.Split(',');
        if (p.Length < 3 || p.Length > 4) return null;
        var f = new float[] { 0, 0, 0, 1 };
        for (int i = 0; i < p.Length; i++)
            if (!float.TryParse(p[i], NumberStyles.Float, Inv, out f[i])) return null;
        return new Color(f[0], f[1], f[2], f[3]);
    }

    // ------------------------------------------------------------ objects

    /// <summary>
    /// An object by name, inactive ones included: the scenes' objects in creation order with their
    /// children, then the active objects the scripts made and their children. First match.
    /// </summary>
    public static GameObject Find(string name)
    {
        foreach (var go in Scenes.objects)
            if (go != null && go.name == name) return go;
        // Reached only when no object recorded by the scene builders matches, as for objects the
        // scripts create at run time.
        var active = GameObject.Find(name);
        if (active != null) return active;
        // Last resort: walks the children of every Transform that FindObjectsOfType returns,
        // inactive children included, which reaches inactive objects under an active parent.
        foreach (var o in UnityEngine.Object.FindObjectsOfType(typeof(Transform)))
        {
            var tr = (Transform)o;
            foreach (var child in tr.GetComponentsInChildren<Transform>(true))
                if (child.gameObject.name == name) return child.gameObject;
        }
        return null;
    }

    /// <summary>The live objects that bear this name, inactive ones included.</summary>
    static List<GameObject> AllNamed(string name)
    {
        // Kept in encounter order with builder objects first; Contains stops an object that is
        // reached both through Scenes.objects and under some Transform from being counted twice.
        var seen = new List<GameObject>();
        foreach (var go in Scenes.objects)
            if (go != null && go.name == name && !seen.Contains(go)) seen.Add(go);
        foreach (var o in UnityEngine.Object.FindObjectsOfType(typeof(Transform)))
            foreach (var child in ((Transform)o).GetComponentsInChildren<Transform>(true))
                if (child.gameObject.name == name && !seen.Contains(child.gameObject)) seen.Add(child.gameObject);
        return seen;
    }

    /// <summary>
    /// Like Find, but a missing name throws, so print reports it as an error line.
    /// </summary>
    static GameObject Need(string name)
    {
        var go = Find(name);
        if (go == null) throw new Exception("no object named '" + name + "'");
        return go;
    }

    /// <summary>
    /// The object named by the first tokens (a name with spaces may be written plain or in quotes):
    /// the longest run of tokens that names an object, leaving at least minRest tokens.
    /// </summary>
    static GameObject TakeObject(List<string> a, int minRest, out int used)
    {
        // The longest prefix is tried first: for 'set Play Label text Hello world' with minRest 2,
        // n starts at 3, 'Play Label text' finds nothing, and 'Play Label' matches at n = 2.
        for (int n = a.Count - minRest; n >= 1; n--)
        {
            var go = Find(string.Join(" ", a.Take(n)));
            if (go != null) { used = n; return go; }
        }
        // Reached when no prefix names an object, and also when there are no more tokens than
        // minRest, because the loop then never runs.
        throw new Exception("no object named '" + (a.Count > 0 ? a[0] : "") + "'");
    }

    // ------------------------------------------------------------ print

    static void Print(GameObject go)
    {
        var tr = go.transform;
        // activeSelf is the object's own flag, while activeInHierarchy also needs every parent
        // active, which gives the three states printed.
        string state = go.activeSelf ? (go.activeInHierarchy ? "active" : "active, under an inactive parent") : "inactive";
        Console.WriteLine(go.name + ": " + state + ", tag " + go.tag + ", position " + V(tr.position) + ", eulerAngles " + V(tr.eulerAngles));
        if (tr.parent != null) Console.WriteLine("  parent " + tr.parent.gameObject.name);
        var named = AllNamed(go.name);
        // A shared name is flagged with each bearer's state and position, because every command
        // that takes a name acts on only one of them.
        if (named.Count > 1)
            Console.WriteLine("  (" + named.Count + " objects bear this name, this is the first; "
                + string.Join(", ", named.Select(o => (o.activeSelf ? "active" : "inactive") + " at " + V(o.transform.position))) + ")");
        // More than twelve children print as the count and the first eight names; twelve or fewer
        // get one line each.
        if (tr.childCount > 12)
        {
            var names = new List<string>();
            for (int i = 0; i < 8; i++) names.Add(tr.GetChild(i).gameObject.name);
            Console.WriteLine("  children " + tr.childCount + ": " + string.Join(", ", names) + ", ...");
        }
        else if (tr.childCount > 0)
        {
            // Each child with what it shows, so that a group's layout reads at a glance.
            Console.WriteLine("  children " + tr.childCount + ":");
            for (int i = 0; i < tr.childCount; i++)
                Console.WriteLine("    " + ChildText(tr.GetChild(i).gameObject));
        }
        foreach (var comp in go.GetComponents<Component>())
            PrintComponent(comp);
    }

    static string ChildText(GameObject child)
    {
        var sb = new StringBuilder(child.name + ": " + (child.activeSelf ? "active" : "inactive") + ", position " + V(child.transform.position));
        var sprite = child.GetComponent<tk2dSprite>();
        // Falls back to the first child's sprite, because the menu's option buttons carry their
        // sprite on a child object.
        if (sprite == null && child.transform.childCount > 0) sprite = child.transform.GetChild(0).GetComponent<tk2dSprite>();
        if (sprite != null) sb.Append(", sprite " + SpriteName(sprite) + " " + Col(sprite.color) + " scale " + N(sprite.scale.x));
        var mesh = child.GetComponent<tk2dTextMesh>();
        if (mesh != null) sb.Append(", text mesh " + Col(mesh.color));
        var text = child.GetComponent<Text>();
        if (text != null) sb.Append(", text \"" + text.text + "\" " + Col(text.color));
        var image = child.GetComponent<Image>();
        if (image != null) sb.Append(", image " + Col(image.color));
        var rend = child.GetComponent<Renderer>();
        if (rend != null) sb.Append(rend.enabled ? ", renderer enabled" : ", renderer disabled");
        if (child.transform.childCount > 0) sb.Append(", " + child.transform.childCount + " children");
        return sb.ToString();
    }

    static void PrintComponent(Component c)
    {
        var type = c.GetType();
        string head = "  " + type.Name;
        // Only Behaviour, Renderer and Collider components show an enabled state; every other
        // component prints none.
        if (c is Behaviour b) head += b.enabled ? " (enabled)" : " (disabled)";
        else if (c is Renderer r0) head += r0.enabled ? " (enabled)" : " (disabled)";
        else if (c is Collider col) head += col.enabled ? " (enabled)" : " (disabled)";
        if (c is Transform t)
            head += ": localPosition " + V(t.localPosition) + ", localScale " + V(t.localScale);
        else if (c is Text text)
            head += ": text \"" + text.text + "\", colour " + Col(text.color);
        else if (c is Image image)
            head += ": colour " + Col(image.color);
        else if (c is Scrollbar bar)
            head += ": value " + bar.value.ToString("0.#####", Inv);
        else if (c is AudioSource src)
            head += ": clip " + (src.clip != null ? src.clip.name + " (" + src.clip.length.ToString("0.##", Inv) + " s)" : "none")
                + (src.isPlaying ? ", playing" : ", not playing") + (src.mute ? ", muted" : "") + (src.loop ? ", loop" : "");
        else if (c is Animation an)
            head += ": playing " + (an.playing ?? "nothing");
        else if (c is ReflectionProbe probe)
            head += ": rendered " + probe.renderCount + " time(s)";
        else if (c is tk2dSprite sprite)
            head += ": sprite " + SpriteName(sprite) + ", colour " + Col(sprite.color) + ", scale " + V(sprite.scale);
        else if (c is tk2dTextMesh mesh)
            head += ": colour " + Col(mesh.color);
        Console.WriteLine(head);

        if (c is Renderer r)
        {
            var mats = r.materials;
            for (int i = 0; i < mats.Length; i++)
                Console.WriteLine("    material " + i + ": " + MaterialText(mats[i]));
        }
        // GUI.lastDrawn is a single shared value, so it appears under every component whose type
        // has an OnGUI method, public or not.
        if (type.GetMethod("OnGUI", AnyInstance) != null && GUI.lastDrawn != null)
            Console.WriteLine("    GUI.lastDrawn " + TexText(GUI.lastDrawn));

        // Public fields of the game's and the plug-ins' scripts, as the inspector shows them.
        if (type.Namespace != null && type.Namespace.StartsWith("UnityEngine")) return;
        foreach (var f in type.GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            // Fields declared by UnityEngine base types are skipped, even on the game's own
            // scripts.
            if (f.DeclaringType.Namespace != null && f.DeclaringType.Namespace.StartsWith("UnityEngine")) continue;
            // A sprite's name list can be long, 405 names in the Salon scene, so only its length
            // is printed.
            if (c is tk2dSprite && f.Name == "spriteNames")
            {
                Console.WriteLine("    spriteNames = [" + ((string[])f.GetValue(c) ?? new string[0]).Length + " names]");
                continue;
            }
            var value = f.GetValue(c);
            // Lists of 1 to 12 structured elements (not primitives, enums, strings, Unity objects,
            // colours, vectors or object) get one line per element; every other value, larger
            // lists included, prints on one line.
            if (value is IList list && !(value is string) && list.Count > 0 && list.Count <= 12 && IsCompound(ElementType(f.FieldType)))
            {
                Console.WriteLine("    " + f.Name + " = [" + list.Count + "]");
                for (int i = 0; i < list.Count; i++)
                    Console.WriteLine("      [" + i + "] " + Short(list[i], 1));
            }
            else
                Console.WriteLine("    " + f.Name + " = " + Short(value, 0));
        }
    }

    static Type ElementType(Type t)
    {
        if (t.IsArray) return t.GetElementType();
        // For a generic list this is its first type argument; any other list falls back to object,
        // which IsCompound rejects, so the list prints on one line.
        return t.IsGenericType ? t.GetGenericArguments()[0] : typeof(object);
    }

    static bool IsCompound(Type t)
    {
        return !t.IsPrimitive && !t.IsEnum && t != typeof(string) && !typeof(UnityEngine.Object).IsAssignableFrom(t)
            && t != typeof(Color) && t != typeof(Vector3) && t != typeof(Vector2) && t != typeof(object);
    }

    static string SpriteName(tk2dSprite s)
    {
        // An id outside the name list, such as the -1 left by a name missing at build time, prints
        // as '(id -1)'.
        if (s.spriteNames != null && s.spriteId >= 0 && s.spriteId < s.spriteNames.Length) return s.spriteNames[s.spriteId];
        return "(id " + s.spriteId + ")";
    }

    static string MaterialText(Material m)
    {
        if (m == null) return "null";
        var sb = new StringBuilder();
        // _Color comes from m.color and is skipped in the colour loop so it is not printed twice;
        // colours, textures and floats are each sorted by key with ordinal comparison, so the
        // output does not depend on insertion order or culture.
        sb.Append("\"" + m.name + "\" shader " + (m.shader != null ? m.shader.name : "none") + ", _Color " + Col(m.color));
        foreach (var kv in m.colors.OrderBy(k => k.Key, StringComparer.Ordinal))
            if (kv.Key != "_Color") sb.Append(", " + kv.Key + " " + Col(kv.Value));
        foreach (var kv in m.textures.OrderBy(k => k.Key, StringComparer.Ordinal))
            sb.Append(", " + kv.Key + " " + TexText(kv.Value));
        foreach (var kv in m.floats.OrderBy(k => k.Key, StringComparer.Ordinal))
            sb.Append(", " + kv.Key + " " + kv.Value.ToString("0.###", Inv));
        return sb.ToString();
    }

    static string TexText(Texture tex)
    {
        if (tex == null) return "none";
        string name = string.IsNullOrEmpty(tex.name) ? "(unnamed)" : tex.name;
        if (tex is Texture2D t)
        {
            // Counts pixels with any colour channel above zero and ignores alpha, so the 64 by 64
            // white face_mask reports 4096 non-black pixels; every pixel is read, so the cost
            // grows with the texture's area.
            int nonBlack = 0;
            for (int x = 0; x < t.width; x++)
                for (int y = 0; y < t.height; y++)
                {
                    var p = t.GetPixel(x, y);
                    if (p.r > 0 || p.g > 0 || p.b > 0) nonBlack++;
                }
            return name + " (" + t.width + "x" + t.height + ", " + nonBlack + " non-black)";
        }
        return name;
    }

    /// <summary>
    /// depth limits nesting: a list prints its elements only up to depth 2 and only with at most 12
    /// items, otherwise just its count; other objects expand to '{name=value, ...}' up to depth 3
    /// and print '{...}' beyond that.
    /// </summary>
    static string Short(object v, int depth)
    {
        if (v == null) return "null";
        if (v is UnityEngine.Object uo)
        {
            // Reached when the reference is not null but compares equal to null through
            // UnityEngine.Object's operator, which is the case for a destroyed object.
            if (uo == null) return "null (destroyed)";
            if (uo is Text tx) return uo.name + " (Text \"" + tx.text + "\" " + Col(tx.color) + ")";
            if (uo is Image im) return uo.name + " (Image " + Col(im.color) + ")";
            if (uo is Renderer rr) return uo.name + " (" + uo.GetType().Name + (rr.enabled ? ", enabled)" : ", disabled)");
            // A GameObject prints as its name; a component adds its type name in brackets.
            if (uo is GameObject || uo is Component) return uo.name + (uo is Component ? " (" + uo.GetType().Name + ")" : "");
            if (uo is Texture tex) return TexText(tex);
            return uo.name;
        }
        if (v is string s) return "\"" + s + "\"";
        if (v is Color c) return Col(c);
        if (v is Vector3 v3) return V(v3);
        if (v is Vector2 v2) return "(" + N(v2.x) + ", " + N(v2.y) + ")";
        if (v is float f) return N(f);
        if (v is double d) return d.ToString("0.###", Inv);
        // Primitives print through Convert with the invariant culture; enums print their member
        // name.
        if (v is bool || v is Enum || v.GetType().IsPrimitive) return Convert.ToString(v, Inv);
        if (v is IList list)
        {
            if (list.Count > 12 || depth > 2) return "[" + list.Count + "]";
            var parts = new List<string>();
            foreach (var e in list) parts.Add(Short(e, depth + 1));
            return "[" + string.Join(", ", parts) + "]";
        }
        // Remaining structs and classes are listed by their public fields through reflection.
        if (depth > 3) return "{...}";
        var fields = v.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance);
        return "{" + string.Join(", ", fields.Select(x => x.Name + "=" + Short(x.GetValue(v), depth + 1))) + "}";
    }

    /// <summary>
    /// At most three decimals with trailing zeros dropped: 0.25 prints '0.25', 2 prints '2' and
    /// 0.12345 prints '0.123'.
    /// </summary>
    static string N(float f) { return f.ToString("0.###", Inv); }
    static string V(Vector3 v) { return "(" + N(v.x) + ", " + N(v.y) + ", " + N(v.z) + ")"; }
    /// <summary>
    /// Always four channels with three decimals each, so white prints as RGBA(1.000, 1.000, 1.000,
    /// 1.000).
    /// </summary>
    static string Col(Color c) { return "RGBA(" + c.r.ToString("0.000", Inv) + ", " + c.g.ToString("0.000", Inv) + ", " + c.b.ToString("0.000", Inv) + ", " + c.a.ToString("0.000", Inv) + ")"; }

    static void Prefs()
    {
        // Keys print in ordinal order with their stored type; any value that is neither an int nor
        // a float is labelled string.
        if (PlayerPrefs.values.Count == 0) Console.WriteLine("[prefs] (none)");
        foreach (var kv in PlayerPrefs.values.OrderBy(k => k.Key, StringComparer.Ordinal))
        {
            string value = kv.Value is float f ? N(f) : Convert.ToString(kv.Value, Inv);
            Console.WriteLine("[prefs] " + kv.Key + " = " + value + " (" + (kv.Value is int ? "int" : kv.Value is float ? "float" : "string") + ")");
        }
    }

    // ------------------------------------------------------------ text

    static List<string> Tokenize(string line)
    {
        // Splits on whitespace outside double quotes; quotes only switch the mode and are dropped,
        // so 'ab"c d"' gives the single token 'abc d', '""' gives an empty token, and an unclosed
        // quote runs to the end of the line.
        var tokens = new List<string>();
        var sb = new StringBuilder();
        bool quoted = false, any = false;
        foreach (char ch in line)
        {
            if (ch == '"') { quoted = !quoted; any = true; continue; }
            if (char.IsWhiteSpace(ch) && !quoted)
            {
                if (any) tokens.Add(sb.ToString());
                sb.Clear();
                any = false;
                continue;
            }
            sb.Append(ch);
            any = true;
        }
        if (any) tokens.Add(sb.ToString());
        return tokens;
    }

    static string Rest(List<string> a, int from)
    {
        // Rejoins the tokens with single spaces, so runs of spaces in unquoted text collapse to
        // one, while quoted tokens keep their inner spacing.
        return string.Join(" ", a.Skip(from));
    }

    /// <summary>
    /// Throws FormatException on bad text, which Run reports as an error line.
    /// </summary>
    static float F(string s) { return float.Parse(s, Inv); }

    /// <summary>
    /// Matches exact lowercase words only, so 'Yes' or 'ON' counts as no.
    /// </summary>
    static bool Yes(string s) { return s == "yes" || s == "true" || s == "on"; }
}
