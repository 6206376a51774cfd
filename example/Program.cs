// The host plays the engine's part: it reads the options, builds the scene (Scene.Build), runs the
// first frame and then feeds the game the user's commands from standard input, one a line.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class Program
{
    /// <summary>
    /// Options are read as flag/value pairs and applied first. Then the scene is built and one
    /// frame runs. After that, each standard-input line goes to Commands.Execute until
    /// Commands.Quit is set or input ends.
    /// </summary>
    public static int Main(string[] args)
    {
        // The loop advances two at a time and runs only while a value follows the flag. With five
        // arguments it handles pairs 0-1 and 2-3, and leaves argument 4 to the check after the
        // loop.
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            string v = args[i + 1];
            switch (args[i])
            {
                case "--language":
                    // Matching ignores case. A failed parse leaves the language unchanged and only
                    // prints a line.
                    if (Enum.TryParse(v, true, out SystemLanguage l)) Application.systemLanguage = l;
                    else Console.WriteLine("unknown language " + v);
                    break;
                // CreateDirectory does nothing when the folder already exists, so the same data
                // folder can be reused across runs.
                case "--data": System.IO.Directory.CreateDirectory(v); Application.persistentDataPath = v; break;
                case "--device": SystemInfo.deviceModel = v; break;
                case "--seed": UnityEngine.Random.InitState(int.Parse(v)); break;
                case "--screen":
                    // Lowercasing lets "1024X768" split as well as "1024x768", giving w 1024 and h
                    // 768.
                    var wh = v.ToLowerInvariant().Split('x');
                    int w = int.Parse(wh[0]), h = int.Parse(wh[1]);
                    Screen.SetResolution(w, h, false);
                    // A failure here is printed and option handling goes on with the next pair.
                    try { User32Stub.SetScreen(w, h); } catch (Exception e) { Console.WriteLine("user32: " + e.Message); }
                    break;
                default: Console.WriteLine("unknown option " + args[i]); break;
            }
        }
        // An odd argument count means the last flag had no value, so the loop above skipped it.
        if (args.Length % 2 == 1) Console.WriteLine("option without value: " + args[args.Length - 1]);
        // Application.Quit (winMod's close button) ends the host after its command.
        var log = Engine.Log;
        // The earlier delegate is captured before Engine.Log is replaced, so the wrapper forwards
        // every line to it; reading Engine.Log inside the lambda would call the wrapper itself.
        // Because Say goes through Engine.Log, a command's own output passes this check too.
        Engine.Log = s => { log(s); if (s == "application: quit") Commands.Quit = true; };
        Scene.Build();
        Engine.Frame();
        string line;
        // Quit is tested before each read, so once it is set no further line is consumed. A null
        // from ReadLine at end of input also ends the loop.
        while (!Commands.Quit && (line = Console.ReadLine()) != null)
            Commands.Execute(line);
        Engine.Quit();
        return 0;
    }
}

public static class Commands
{
    /// <summary>
    /// Set by the "quit" command or by the log wrapper in Main, and read by Main's input loop.
    /// </summary>
    public static bool Quit;
    static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
    static void Say(string s) { Engine.Log(s); }

    // Runs one command line: echoes it, then prints what it gives; errors are plain lines.
    public static void Execute(string line)
    {
        line = line.Trim();
        // Blank lines and lines starting with '#' are dropped without being echoed.
        if (line.Length == 0 || line.StartsWith("#")) return;
        Say("> " + line);
        // A null separator array splits on any whitespace, and RemoveEmptyEntries collapses runs
        // of it. The trimmed line is non-empty, so p[0] always exists.
        var p = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        // rest is the raw text after the command word, with inner spacing kept. The search starts
        // after the command word so that in "print p" the "p" is not found inside "print".
        string rest = p.Length > 1 ? line.Substring(line.IndexOf(p[1], p[0].Length)) : "";
        try
        {
            switch (p[0])
            {
                case "wait": Engine.Run(Num(p, 1)); break;
                case "tap":
                    var g = Active(p, 1);
                    if (g == null) break;
                    // Press down, press up, then click, in that order. DontRequireReceiver lets
                    // objects without these handlers ignore them silently.
                    g.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
                    g.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
                    g.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
                    break;
                case "drag":
                    g = Active(p, 1);
                    if (g == null) break;
                    // The vertical delta is optional: "drag PATH -300" sends (-300, 0).
                    var d = new Vector2(Num(p, 2), p.Length > 3 ? Num(p, 3) : 0f);
                    g.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
                    g.SendMessage("OnDrag", d, SendMessageOptions.DontRequireReceiver);
                    g.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
                    break;
                case "click":
                    // Get rather than Active, so inactive objects are passed to Engine.Click too;
                    // a frame follows so the click's effects run.
                    g = Get(p, 1);
                    if (g == null) break;
                    Engine.Click(g);
                    Engine.Frame();
                    break;
                case "touch":
                    var a = Active(p, 1);
                    // The second path is looked up only when the first was found, so a missing
                    // first object yields one message.
                    var b = a == null ? null : Active(p, 2);
                    if (b != null) Engine.Touch(a, b);
                    break;
                case "send": Send(p); break;
                case "call": Call(p); break;
                case "gui":
                    // With no text, the drawn entries are listed, each indented two spaces.
                    // Otherwise the whole rest, spaces included, is pressed and a frame follows.
                    if (rest == "") Say(Engine.GuiDrawn.Count == 0 ? "(nothing drawn)" : string.Join("\n", Engine.GuiDrawn.Select(s => "  " + s)));
                    else { Engine.GuiPress(rest); Engine.Frame(); }
                    break;
                case "axis":
                    if (p.Length < 3) throw new ArgumentException("usage: axis NAME VALUE");
                    // Every word between the command and the last token forms the axis name: "axis
                    // Mouse X 0.5" sets "Mouse X" to 0.5.
                    Input.SetAxis(string.Join(" ", p.Skip(1).Take(p.Length - 2)), Num(p, p.Length - 1));
                    break;
                case "print":
                    g = Get(p, 1);
                    if (g != null) Say(Describe(g));
                    break;
                case "prefs": Prefs(rest); break;
                case "quit": Quit = true; break;
                default: Say("unknown command: " + p[0] + " (wait, tap, drag, click, touch, send, call, gui, axis, print, prefs, quit)"); break;
            }
        }
        catch (Exception e)
        {
            // Methods run through reflection throw wrapped exceptions. Unwrapping reports the real
            // type and message, and any error ends up as a single line while the loop continues.
            if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
            Say("error: " + e.GetType().Name + ": " + e.Message);
        }
    }

    static float Num(string[] p, int i)
    {
        if (p.Length <= i) throw new ArgumentException("missing number");
        // Invariant culture makes "0.5" parse the same on any system locale; a non-number throws,
        // and Execute reports it.
        return float.Parse(p[i], Inv);
    }

    // PATH: a name or a/b/c path, active objects first; "#N" picks the N-th.
    public static List<GameObject> FindAll(string path)
    {
        var segs = path.Split('/');
        var all = new List<GameObject>();
        foreach (var r in Engine.Roots())
            if (r != Scene.prefabs) Collect(r.transform, all);
        // OrderBy is stable, so active matches come first and each group keeps scene order; "#1"
        // therefore prefers an active object.
        return all.Where(go => Matches(go.transform, segs)).OrderBy(go => go.activeInHierarchy ? 0 : 1).ToList();
    }

    static void Collect(Transform t, List<GameObject> all)
    {
        // Pre-order: each object is added before its children, and children in index order.
        all.Add(t.gameObject);
        for (int i = 0; i < t.childCount; i++) Collect(t.GetChild(i), all);
    }

    // The last segment names the object, the others its ancestors in order (panels between may be left out).
    static bool Matches(Transform t, string[] segs)
    {
        // The last segment must equal the object's own name exactly.
        if (t.name != segs[segs.Length - 1]) return false;
        t = t.parent;
        // Each earlier segment is searched upward from the current ancestor, resuming above the
        // last hit, so segments must occur in order. "main/shopView/price" matches
        // main/shopView/priceContainer/price.
        for (int i = segs.Length - 2; i >= 0; i--)
        {
            while (t != null && t.name != segs[i]) t = t.parent;
            if (t == null) return false;
            t = t.parent;
        }
        // A one-segment path matches every object of that name.
        return true;
    }

    public static GameObject Find(string path)
    {
        int n = 1, k = path.LastIndexOf('#');
        // "price#2" gives path "price" and n 2. A failed TryParse writes 0 into n, so the else
        // resets it to 1 and the full text, '#' included, is searched. k > 0 keeps a leading '#'
        // as part of the name.
        if (k > 0 && int.TryParse(path.Substring(k + 1), out n)) path = path.Substring(0, k); else n = 1;
        var found = FindAll(path);
        if (found.Count == 0) { Say("no object " + path); return null; }
        // "#0" and indexes past the end both report how many matched.
        if (n < 1 || n > found.Count) { Say(path + ": only " + found.Count + " found"); return null; }
        return found[n - 1];
    }

    static GameObject Get(string[] p, int i)
    {
        if (p.Length <= i) { Say("missing PATH"); return null; }
        return Find(p[i]);
    }

    static GameObject Active(string[] p, int i)
    {
        var g = Get(p, i);
        // Rejects objects hidden by themselves or by an ancestor.
        if (g != null && !g.activeInHierarchy) { Say(p[i] + " is not active"); return null; }
        return g;
    }

    static void Send(string[] p)
    {
        var g = Get(p, 1);
        if (g == null) return;
        if (p.Length < 3) { Say("usage: send PATH MESSAGE [ARG]"); return; }
        if (p.Length == 3) { g.SendMessage(p[2]); return; }
        // Argument words are rejoined with single spaces.
        string arg = string.Join(" ", p.Skip(3));
        // The argument takes the type of the receiving method's parameter.
        Type pt = g.GetComponents<Component>().Where(c => c != null)
            .SelectMany(c => c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            .Where(m => m.Name == p[2] && m.GetParameters().Length == 1).Select(m => m.GetParameters()[0].ParameterType).FirstOrDefault();
        // The first one-parameter method of that name on any component gives the type. Without
        // one, "3" becomes an int, "3.5" a float, and anything else stays a string.
        object v;
        if (pt != null) v = Convert(arg, pt);
        else if (int.TryParse(arg, NumberStyles.Integer, Inv, out int iv)) v = iv;
        else if (float.TryParse(arg, NumberStyles.Float, Inv, out float fv)) v = fv;
        else v = arg;
        g.SendMessage(p[2], v);
    }

    /// <summary>
    /// Enums parse ignoring case. GameObjects go through Find, and "null" yields null. A Vector2 is
    /// written "1.5,-2". Other types use ChangeType with invariant culture, and any failure throws
    /// to the caller.
    /// </summary>
    static object Convert(string s, Type t)
    {
        if (t == typeof(string) || t == typeof(object)) return s;
        if (t.IsEnum) return Enum.Parse(t, s, true);
        if (t == typeof(GameObject)) return s == "null" ? null : Find(s);
        if (t == typeof(Vector2)) { var v = s.Split(','); return new Vector2(float.Parse(v[0], Inv), float.Parse(v[1], Inv)); }
        return System.Convert.ChangeType(s, t, Inv);
    }

    static Type FindType(string name)
    {
        // Distinct drops assemblies listed more than once.
        var asms = new[] { typeof(Main).Assembly, typeof(GameObject).Assembly, typeof(UILabel).Assembly, typeof(Scene).Assembly }.Distinct();
        // Full names are compared with '+' turned into '.', so nested Outer+Inner is called
        // Outer.Inner; the simple name is the fallback.
        return asms.SelectMany(a => a.GetTypes()).FirstOrDefault(t => t.FullName.Replace('+', '.') == name)
            ?? asms.SelectMany(a => a.GetTypes()).FirstOrDefault(t => t.Name == name);
    }

    // call TYPE.METHOD [ARGS]: a public static method (or property) with its arguments converted.
    static void Call(string[] p)
    {
        if (p.Length < 2 || p[1].LastIndexOf('.') <= 0) { Say("usage: call TYPE.METHOD [ARGS]"); return; }
        int k = p[1].LastIndexOf('.');
        // The split is at the last dot: "A.B.Method" gives type "A.B" and member "Method".
        string tn = p[1].Substring(0, k), mn = p[1].Substring(k + 1);
        var type = FindType(tn);
        if (type == null) { Say("no type " + tn); return; }
        // Only a paid store answer may reach the grant.
        if (type == typeof(IOSPaymentManager) && mn == "BuyProducts") { Say("refused: only a paid store answer grants a product"); return; }
        var args = p.Skip(2).ToArray();
        var prop = type.GetProperty(mn, BindingFlags.Public | BindingFlags.Static);
        // A property or field is read only when no arguments follow; with arguments the search
        // moves on to methods.
        if (prop != null && args.Length == 0) { Say(Show(prop.GetValue(null))); return; }
        var field = type.GetField(mn, BindingFlags.Public | BindingFlags.Static);
        if (field != null && args.Length == 0) { Say(Show(field.GetValue(null))); return; }
        // Generic method definitions are skipped because they cannot be invoked without type
        // arguments.
        foreach (var m in type.GetMethods(BindingFlags.Public | BindingFlags.Static).Where(m => m.Name == mn && !m.IsGenericMethodDefinition))
        {
            var ps = m.GetParameters();
            // The argument count must lie between the number of required parameters and the total.
            if (args.Length > ps.Length || args.Length < ps.Count(q => !q.IsOptional)) continue;
            object[] vals;
            // Missing optional parameters take their declared defaults. A conversion failure moves
            // on to the next overload of that name.
            try { vals = ps.Select((q, i) => i < args.Length ? Convert(args[i], q.ParameterType) : q.DefaultValue).ToArray(); }
            catch { continue; }
            var r = m.Invoke(null, vals);
            if (m.ReturnType != typeof(void)) Say(Show(r));
            return;
        }
        Say("no public static " + mn + " of " + type.Name + " taking " + args.Length + " argument(s)");
    }

    static string Show(object o)
    {
        if (o == null) return "null";
        // Strings are tested before IEnumerable, since a string would otherwise print as a list of
        // characters.
        if (o is string s) return s;
        // Elements go through Show recursively: nested lists print as "[[1, 2], [3]]".
        if (o is System.Collections.IEnumerable e) return "[" + string.Join(", ", e.Cast<object>().Select(Show)) + "]";
        return System.Convert.ToString(o, Inv);
    }

    /// <summary>
    /// "prefs" lists every key, "prefs KEY" shows one value, and "prefs KEY=VALUE" stores one.
    /// </summary>
    static void Prefs(string rest)
    {
        if (rest == "")
        {
            // Ordinal sorting keeps the listing order the same on every culture.
            var keys = PlayerPrefs.Keys().OrderBy(x => x, StringComparer.Ordinal).ToList();
            if (keys.Count == 0) Say("(no prefs)");
            foreach (var key in keys) Say(key + "=" + PlayerPrefs.Value(key));
            return;
        }
        int k = rest.IndexOf('=');
        if (k < 0) { Say(rest + "=" + (PlayerPrefs.Value(rest) ?? "(none)")); return; }
        if (k == 0) { Say("usage: prefs KEY=VALUE"); return; }
        string name = rest.Substring(0, k).Trim(), val = rest.Substring(k + 1).Trim();
        // "coins=50" is stored as int 50 and "name=bob" as a string; Save follows every set.
        if (int.TryParse(val, NumberStyles.Integer, Inv, out int n)) PlayerPrefs.SetInt(name, n);
        else PlayerPrefs.SetString(name, val);
        PlayerPrefs.Save();
        Say(name + "=" + val);
    }

    /// <summary>
    /// Up to three decimals with trailing zeros dropped: 2f prints "2" and 0.12345f prints "0.123".
    /// </summary>
    static string F(float f) { return f.ToString("0.###", Inv); }
    static string V(Vector3 v) { return "(" + F(v.x) + ", " + F(v.y) + ", " + F(v.z) + ")"; }
    static string C(Color c) { return "(" + F(c.r) + ", " + F(c.g) + ", " + F(c.b) + ", " + F(c.a) + ")"; }

    /// <summary>
    /// Builds the full slash path from the root, the same form FindAll accepts.
    /// </summary>
    public static string PathOf(GameObject g)
    {
        string s = g.name;
        for (var t = g.transform.parent; t != null; t = t.parent) s = t.name + "/" + s;
        return s;
    }

    // What a user can see of an object: state, texts, sprites, colours, placement, physics, camera, sound.
    public static string Describe(GameObject g)
    {
        var o = new List<string>();
        // Separates a self-hidden object from one hidden only by an ancestor.
        o.Add(PathOf(g) + ": " + (g.activeInHierarchy ? "active" : g.activeSelf ? "inactive (a parent is hidden)" : "inactive"));
        var comps = g.GetComponents<Component>().Where(c => c != null && !(c is Transform)).ToList();
        if (comps.Count > 0)
            o.Add("  components: " + string.Join(", ", comps.Select(c => c.GetType().Name + (c is Behaviour bh && !bh.enabled ? " (disabled)" : ""))));
        if (g.tag != "Untagged" && !string.IsNullOrEmpty(g.tag)) o.Add("  tag " + g.tag);
        if (g.layer != 0) o.Add("  layer " + LayerMask.LayerToName(g.layer));
        // Each component adds at most one line, and the first matching test in this chain wins.
        foreach (var c in comps)
        {
            if (c is UILabel l) o.Add("  label \"" + l.text + "\" colour " + C(l.color));
            else if (c is UISprite sp) o.Add("  sprite \"" + sp.spriteName + "\" colour " + C(sp.color) + " alpha " + F(sp.alpha));
            else if (c is UIWidget wd) o.Add("  widget colour " + C(wd.color) + " alpha " + F(wd.alpha));
            else if (c is Camera cam) o.Add("  camera rect (" + F(cam.rect.x) + ", " + F(cam.rect.y) + ", " + F(cam.rect.width) + ", " + F(cam.rect.height) + ") size " + F(cam.orthographicSize));
            else if (c is Rigidbody rb) o.Add("  velocity " + V(rb.velocity) + (rb.isKinematic ? " kinematic" : ""));
            else if (c is AudioSource au) o.Add("  audio " + (au.clip != null ? au.clip.name : "no clip") + (au.isPlaying ? " playing" : " stopped") + " pitch " + F(au.pitch));
            else if (c is Light li) o.Add("  light colour " + C(li.color) + " shadows " + li.shadows);
            else if (c is UISlider sl) o.Add("  slider " + F(sl.value));
        }
        // The local position is shown only when it differs from the world position.
        o.Add("  position " + V(g.transform.position) + (g.transform.localPosition != g.transform.position ? " local " + V(g.transform.localPosition) : ""));
        var e = g.transform.eulerAngles;
        if (e != Vector3.zero) o.Add("  rotation " + V(e));
        if (g.transform.localScale != Vector3.one) o.Add("  scale " + V(g.transform.localScale));
        int n = g.transform.childCount;
        if (n > 0)
        {
            // At most 16 children are named, while the count shows them all; "(off)" follows
            // activeSelf.
            var names = Enumerable.Range(0, Math.Min(n, 16)).Select(i => g.transform.GetChild(i).gameObject)
                .Select(c => c.name + (c.activeSelf ? "" : " (off)"));
            o.Add("  children (" + n + "): " + string.Join(", ", names) + (n > 16 ? ", ..." : ""));
        }
        return string.Join("\n", o);
    }
}
