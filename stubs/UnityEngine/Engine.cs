// Stand-in for UnityEngine (Unity's engine): the frame loop, lifecycle, messages, Instantiate and Destroy, driven by the host.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FrameTime = 1f / 60f;
        public static List<string> GuiDrawn = new List<string>();
        public static Action<string> Log = Console.WriteLine;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal class Inv { public MonoBehaviour mb; public string name; public double due, rate; public long seq; }
        internal static readonly List<Inv> invokes = new List<Inv>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(Object obj, double due)> doomed = new List<(Object, double)>();
        internal static readonly Dictionary<string, Object> registered = new Dictionary<string, Object>();
        internal static double time;
        internal static int frame;
        static long seq;
        const double Eps = 1e-4;

        public static void Register(string path, Object asset) { registered[path] = asset; }
        public static List<GameObject> Roots() => objects.FindAll(g => !g.destroyed && g.transform.parentT == null && !g.asset);
        public static void Click(GameObject target) { Input.pendingClick = target; }
        public static void GuiPress(string text) { GUI.pressed.Add(text); }

        /// <summary>
        /// Contacts are delivered with no check that both objects have colliders or that either has
        /// a Rigidbody, both of which Unity requires; a missing collider arrives as null.
        /// </summary>
        public static void Touch(GameObject a, GameObject b)
        {
            if (!a.activeInHierarchy || !b.activeInHierarchy) return;
            Collider ca = a.GetComponent<Collider>(), cb = b.GetComponent<Collider>();
            if ((ca != null && ca.isTrigger) || (cb != null && cb.isTrigger))
            {
                Deliver(a, "OnTriggerEnter", cb);
                Deliver(b, "OnTriggerEnter", ca);
            }
            else
            {
                Deliver(a, "OnCollisionEnter", new Collision(b, cb));
                Deliver(b, "OnCollisionEnter", new Collision(a, ca));
            }
        }
        static void Deliver(GameObject g, string m, object arg)
        {
            if (g.activeInHierarchy) foreach (var c in g.comps.ToArray()) if (c is MonoBehaviour && !c.destroyed) Call(c, m, arg, true);
        }

        public static void Reset()
        {
            foreach (var g in objects) { g.destroyed = true; foreach (var c in g.comps) c.destroyed = true; }
            objects.Clear(); invokes.Clear(); coroutines.Clear(); doomed.Clear(); registered.Clear();
            Resources.cache.Clear();
            time = 0; frame = 0; Time.timeScale = 1;
            Input.Reset(); GUI.pressed.Clear(); GuiDrawn.Clear();
            Physics.gravity = new Vector3(0, -9.81f, 0);
        }

        // The application is quitting: OnApplicationQuit to every active behaviour, as Unity sends it.
        public static void Quit() { foreach (var b in Behaviours()) if (Live(b)) Call(b, "OnApplicationQuit"); }

        public static void Run(float seconds) { int n = (int)Math.Round(seconds * 60); for (int i = 0; i < n; i++) Frame(); }

        public static void Frame()
        {
            frame++;
            // Game time moves by a fixed 1/60 s times timeScale each frame, whereas Unity's frame
            // time follows real time.
            time += FrameTime * Time.timeScale;
            Input.BeginFrame();
            try
            {
                var mbs = Behaviours();
                foreach (var b in mbs) if (!b.started && Live(b)) { b.started = true; Call(b, "Start"); }
                foreach (var b in mbs) if (b.started && Live(b)) Call(b, "Update");
                foreach (var c in coroutines.ToArray()) if (Ready(c)) Step(c);
                RunInvokes();
                foreach (var b in mbs) if (b.started && Live(b)) Call(b, "LateUpdate");
                GuiDrawn.Clear();
                // OnGUI runs once per frame here; Unity calls it several times a frame, once per
                // GUI event such as layout and repaint.
                foreach (var b in mbs) if (b.started && Live(b)) Call(b, "OnGUI");
                GUI.pressed.Clear();
                foreach (var c in coroutines.ToArray()) if (!c.done && c.wait is WaitForEndOfFrame) Step(c);
                coroutines.RemoveAll(c => c.done);
                // Animators advance and fire their events after LateUpdate, OnGUI and end-of-frame
                // coroutines; Unity evaluates animation between Update and LateUpdate.
                foreach (var g in objects.ToArray())
                    foreach (var c in g.comps.ToArray()) if (c is Animator a && Live(a)) a.Advance(FrameTime * Time.timeScale);
                foreach (var d in doomed.ToArray()) if (d.due <= time + Eps) { doomed.Remove(d); if (d.obj) DestroyNow(d.obj); }
            }
            finally { Input.EndFrame(); }
        }

        static List<Behaviour> Behaviours()
        {
            var l = new List<Behaviour>();
            foreach (var g in objects) if (g.activeInHierarchy) foreach (var c in g.comps) if (c is MonoBehaviour m) l.Add(m);
            return l;
        }
        static bool Live(Behaviour b) => !b.destroyed && b.enabled && b.awoken && b.go != null && b.go.activeInHierarchy;

        // Reflection-based calls ---------------------------------------------------------------
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        internal static MethodInfo Method(Type t, string name, int args)
        {
            var key = (t, name, args);
            if (methods.TryGetValue(key, out var m)) return m;
            for (var ty = t; ty != null && ty != typeof(MonoBehaviour) && m == null; ty = ty.BaseType)
                foreach (var mi in ty.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (mi.Name == name && mi.GetParameters().Length == args && !mi.IsGenericMethodDefinition && !mi.IsSpecialName) { m = mi; break; }
            return methods[key] = m;
        }
        internal static bool Call(Component c, string name, object arg = null, bool hasArg = false)
        {
            MethodInfo m = null; object[] a = null;
            if (hasArg)
            {
                m = Method(c.GetType(), name, 1);
                if (m != null)
                {
                    var pt = m.GetParameters()[0].ParameterType;
                    if (arg == null ? !pt.IsValueType : pt.IsInstanceOfType(arg)) a = new[] { arg };
                    else if (arg == null) a = new[] { Activator.CreateInstance(pt) };
                    else m = null;
                }
            }
            if (m == null) m = Method(c.GetType(), name, 0);
            if (m == null && !hasArg && (m = Method(c.GetType(), name, 1)) != null)
            {
                var pt = m.GetParameters()[0].ParameterType;
                a = new[] { pt.IsValueType ? Activator.CreateInstance(pt) : null };
            }
            if (m == null) return false;
            try { m.Invoke(c, a); }
            catch (TargetInvocationException e) { LogException(e.InnerException ?? e); }
            catch (Exception e) { LogException(e); }
            return true;
        }
        internal static void LogException(Exception e)
        {
            string at = "";
            var f = new StackTrace(e).GetFrame(0)?.GetMethod();
            if (f != null) at = " (at " + f.DeclaringType?.Name + "." + f.Name + ")";
            Log("Exception: " + e.GetType().Name + ": " + e.Message + at);
        }
        internal static void Send(GameObject g, string name, object arg, bool hasArg, SendMessageOptions o)
        {
            if (!g.activeInHierarchy) return;
            bool any = false;
            foreach (var c in g.comps.ToArray()) if (c is MonoBehaviour && !c.destroyed) any |= Call(c, name, arg, hasArg);
            if (!any && o == SendMessageOptions.RequireReceiver) Log("Error: SendMessage " + name + " has no receiver!");
        }

        // Lifecycle -----------------------------------------------------------------------------
        internal static void Wake(Component c)
        {
            if (c.destroyed) return;
            if (!c.awoken) { c.awoken = true; if (c is MonoBehaviour) Call(c, "Awake"); }
            if (!c.destroyed && (!(c is Behaviour b) || b.enabled) && c.go.activeInHierarchy) c.OnEnabled();
        }
        internal static void ActiveChanged(GameObject g, bool was)
        {
            bool now = g.activeInHierarchy;
            if (now == was) return;
            if (now) Activate(g); else Deactivate(g, true);
        }
        static void Activate(GameObject g)
        {
            if (!g.activeInHierarchy) return;
            foreach (var c in g.comps.ToArray()) if (!c.destroyed && c.go == g && g.activeInHierarchy) Wake(c);
            foreach (var t in g.transform.children.ToArray()) if (g.activeInHierarchy) Activate(t.gameObject);
        }
        static void Deactivate(GameObject g, bool wasActive)
        {
            if (!wasActive) return;
            foreach (var c in g.comps) StopCoroutines(c);
            foreach (var t in g.transform.children.ToArray()) Deactivate(t.gameObject, t.gameObject.self);
        }
        static void StopCoroutines(Component c) { foreach (var co in coroutines) if (ReferenceEquals(co.owner, c)) co.done = true; }

        // Destroy -------------------------------------------------------------------------------
        internal static void QueueDestroy(Object o, float t) { doomed.Add((o, time + t)); }
        /// <summary>
        /// This sends neither OnDisable nor OnDestroy to the components it removes, while Unity's
        /// destruction calls both.
        /// </summary>
        internal static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject g)
            {
                bool was = g.activeInHierarchy;
                Deactivate(g, was);
                Kill(g);
                g.transform.parentT?.children.Remove(g.transform);
                g.transform.parentT = null;
            }
            else if (o is Transform) Log("Error: can't destroy Transform component of " + o.name);
            else if (o is Component c)
            {
                Forget(c);
                c.go.comps.Remove(c);
            }
            else o.destroyed = true;
        }
        static void Kill(GameObject g)
        {
            foreach (var c in g.comps) Forget(c);
            foreach (var t in g.transform.children.ToArray()) Kill(t.gameObject);
            g.destroyed = true;
            objects.Remove(g);
        }
        static void Forget(Component c)
        {
            c.destroyed = true;
            invokes.RemoveAll(i => ReferenceEquals(i.mb, c));
            StopCoroutines(c);
        }

        // Invoke ----------------------------------------------------------------------------------
        internal static void AddInvoke(MonoBehaviour mb, string name, float t, float rate)
        {
            invokes.Add(new Inv { mb = mb, name = name, due = time + t, rate = rate, seq = ++seq });
        }
        static void RunInvokes()
        {
            var due = invokes.FindAll(i => i.due <= time + Eps);
            due.Sort((a, b) => a.due != b.due ? a.due.CompareTo(b.due) : a.seq.CompareTo(b.seq));
            foreach (var i in due)
            {
                if (!invokes.Contains(i)) continue;
                if (i.rate > 0) i.due += i.rate; else invokes.Remove(i);
                if (i.mb.destroyed) { invokes.Remove(i); continue; }
                if (!Call(i.mb, i.name)) Log("Error: Trying to Invoke method: " + i.mb.GetType().Name + "." + i.name + " couldn't be called.");
            }
        }

        // Coroutines ------------------------------------------------------------------------------
        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator e)
        {
            if (e == null) return null;
            if (mb.go != null && !mb.go.activeInHierarchy)
            {
                Log("Error: Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = mb };
            c.stack.Push(e);
            Step(c);
            if (!c.done) coroutines.Add(c);
            return c;
        }
        static bool Ready(Coroutine c)
        {
            if (c.done || c.stepFrame == frame) return false;
            if (c.owner.destroyed) { c.done = true; return false; }
            switch (c.wait)
            {
                case WaitForEndOfFrame _: return false;
                case WaitForSeconds _: return c.resumeAt <= time + Eps;
                case Coroutine o: return o.done;
                default: return true;
            }
        }
        static void Step(Coroutine c)
        {
            c.stepFrame = frame;
            c.wait = null;
            while (!c.done)
            {
                var top = c.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { LogException(e); c.done = true; break; }
                if (!more) { c.stack.Pop(); if (c.stack.Count == 0) c.done = true; continue; }
                var cur = top.Current;
                if (cur is IEnumerator ie) { c.stack.Push(ie); continue; }
                c.wait = cur;
                if (cur is WaitForSeconds w) c.resumeAt = time + w.seconds;
                return;
            }
        }

        // Find ------------------------------------------------------------------------------------
        internal static GameObject Find(string path)
        {
            bool rooted = path.StartsWith("/");
            var parts = path.Trim('/').Split('/');
            foreach (var g in objects)
            {
                if (!g.activeInHierarchy || g.name != parts[parts.Length - 1]) continue;
                var t = g.transform; bool ok = true;
                for (int i = parts.Length - 2; i >= 0 && ok; i--) { t = t.parentT; ok = t != null && t.go.name == parts[i]; }
                if (ok && (!rooted || t.parentT == null)) return g;
            }
            return null;
        }

        // Instantiate -----------------------------------------------------------------------------
        internal static Object Clone(Object original, Transform parent)
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null) { var o = original.CloneRaw(); o.destroyed = false; o.name = original.name + "(Clone)"; return o; }
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var copy = Copy(src, map);
            copy.self = false;
            copy.name = src.name + "(Clone)";
            var st = src.transform; var ct = copy.transform;
            // Without a parent the copy sits where the original is in the world; with one, at the original's local place under it.
            if (parent != null) { ct.localPosition = st.localPosition; ct.localRotation = st.localRotation; ct.localScale = st.localScale; ct.SetParent(parent, false); }
            else { ct.localPosition = st.position; ct.localRotation = st.rotation; ct.localScale = st.localScale; }
            foreach (var kv in map) if (!(kv.Key is Transform || kv.Key is GameObject)) Remap(kv.Value, map);
            copy.self = src.self;
            if (copy.activeInHierarchy) Activate(copy);
            return map[original];
        }
        static GameObject Copy(GameObject s, Dictionary<Object, Object> map)
        {
            var g = new GameObject(s.name) { tag = s.tag, layer = s.layer, self = s.self };
            map[s] = g; map[s.transform] = g.transform;
            g.transform.localPosition = s.transform.localPosition;
            g.transform.localRotation = s.transform.localRotation;
            g.transform.localScale = s.transform.localScale;
            foreach (var c in s.comps)
            {
                if (c is Transform || c.destroyed) continue;
                var n = (Component)c.CloneRaw();
                n.go = g; n.awoken = n.started = false;
                g.comps.Add(n);
                map[c] = n;
            }
            foreach (var t in s.transform.children)
            {
                if (t.destroyed) continue;
                var cg = Copy(t.gameObject, map);
                cg.transform.parentT = g.transform;
                g.transform.children.Add(cg.transform);
            }
            return g;
        }
        static readonly Dictionary<Type, List<FieldInfo>> fieldCache = new Dictionary<Type, List<FieldInfo>>();
        static List<FieldInfo> Fields(Type t)
        {
            if (fieldCache.TryGetValue(t, out var l)) return l;
            l = new List<FieldInfo>();
            for (var ty = t; ty != typeof(MonoBehaviour) && ty != typeof(Behaviour) && ty != typeof(Component) && ty != null; ty = ty.BaseType)
                foreach (var f in ty.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.FieldType.IsValueType) l.Add(f);
            return fieldCache[t] = l;
        }
        static object Map(object v, Dictionary<Object, Object> map) => v is Object o && map.TryGetValue(o, out var n) ? n : v;
        static void Remap(Object comp, Dictionary<Object, Object> map)
        {
            foreach (var f in Fields(comp.GetType()))
            {
                var v = f.GetValue(comp);
                if (v is Delegate) f.SetValue(comp, null); // delegates are not serialized in Unity: the copy starts without handlers
                else if (v is Object) f.SetValue(comp, Map(v, map));
                else if (v is Array a) { var b = (Array)a.Clone(); for (int i = 0; i < b.Length; i++) b.SetValue(Map(b.GetValue(i), map), i); f.SetValue(comp, b); }
                else if (v is IList l && v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>))
                {
                    var nl = (IList)Activator.CreateInstance(v.GetType());
                    foreach (var x in l) nl.Add(Map(x, map));
                    f.SetValue(comp, nl);
                }
            }
        }
    }
}
