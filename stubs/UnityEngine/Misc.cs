// Stand-in for UnityEngine (Unity's engine): Time, Screen, Input, GUI, Debug, Application, SystemInfo, QualitySettings, Resources, WWW, Android bridge, attributes, enums.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale = 1;
        /// <summary>
        /// Fixed at 0.02 here and cannot be changed, unlike Unity, where fixedDeltaTime is a
        /// settable property that only defaults to 0.02.
        /// </summary>
        public const float fixedDeltaTime = 0.02f;
        public static float time => (float)Engine.time;
        public static float deltaTime => Engine.FrameTime * timeScale;
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1280;
        public static int height { get; private set; } = 720;
        public static void SetResolution(int w, int h, bool full) { width = w; height = h; }
    }

    public static class Input
    {
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        internal static GameObject pendingClick, clicked;
        // During a click frame: the clicked object's point on the main camera's screen (else the screen's centre).
        public static Vector3 mousePosition { get; private set; }
        public static void SetAxis(string name, float value) { axes[name] = value; }
        /// <summary>
        /// A name never passed to SetAxis gives 0 here, unlike Unity, which throws for an axis not
        /// defined in the input settings.
        /// </summary>
        public static float GetAxis(string name) => axes.TryGetValue(name, out var v) ? v : 0;
        public static bool GetMouseButtonDown(int button) => button == 0 && clicked != null;
        internal static void BeginFrame()
        {
            clicked = pendingClick; pendingClick = null;
            if (clicked == null) return;
            var cam = Camera.main;
            mousePosition = cam != null ? cam.WorldToScreenPoint(clicked.transform.position) : new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
        }
        internal static void EndFrame() { clicked = null; }
        internal static void Reset() { axes.Clear(); pendingClick = clicked = null; mousePosition = Vector3.zero; }
    }

    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
    public class GUIStyleState { public Color textColor; }
    public class GUIStyle
    {
        public GUIStyleState normal = new GUIStyleState();
        public int fontSize;
        public FontStyle fontStyle;
        public TextAnchor alignment;
        public bool wordWrap;
    }
    // Records what is drawn into Engine.GuiDrawn; a Button returns true once after Engine.GuiPress(its text).
    public static class GUI
    {
        internal static readonly List<string> pressed = new List<string>();
        public static void Label(Rect position, string text) => Engine.GuiDrawn.Add(text);
        public static void Label(Rect position, string text, GUIStyle style) => Engine.GuiDrawn.Add(text);
        public static bool Button(Rect position, string text) { Engine.GuiDrawn.Add(text); return pressed.Remove(text); }
        public static bool Button(Rect position, string text, GUIStyle style) => Button(position, text);
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }
    public static class Debug
    {
        public static void Log(object message) => Engine.Log(message == null ? "Null" : message.ToString());
        public static void LogError(object message) => Engine.Log("Error: " + message);
    }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese, Finnish,
        French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian, Norwegian,
        Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese,
        ChineseSimplified, ChineseTraditional, Unknown
    }

    public static class Application
    {
        static string dataDir;
        public static int targetFrameRate = -1;
        public static bool runInBackground;
        // Default: ~/.local/share/jump-game. Setting it reloads PlayerPrefs from there.
        public static string persistentDataPath
        {
            get { return dataDir ?? (dataDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "jump-game")); }
            set { dataDir = value; PlayerPrefs.Unload(); }
        }
        public static SystemLanguage systemLanguage { get; set; } = MachineLanguage();
        static SystemLanguage MachineLanguage()
        {
            var c = CultureInfo.CurrentUICulture;
            if (c.Name.StartsWith("zh")) return c.Name.Contains("TW") || c.Name.Contains("HK") || c.Name.Contains("Hant") ? SystemLanguage.ChineseTraditional : SystemLanguage.ChineseSimplified;
            var n = c.TwoLetterISOLanguageName == "iv" ? "English" : c.Parent.EnglishName.Split(' ')[0];
            return Enum.TryParse(n, out SystemLanguage l) ? l : SystemLanguage.English;
        }
        /// <summary>
        /// Only writes a log line here, unlike Unity, which opens the URL in the browser.
        /// </summary>
        public static void OpenURL(string url) => Engine.Log("url: open " + url);
        public static void Quit() => Engine.Log("application: quit");
    }

    public static class SystemInfo
    {
        public static string deviceModel { get; set; } = MachineModel();
        static string MachineModel()
        {
            try { var s = File.ReadAllText("/sys/devices/virtual/dmi/id/product_name").Trim(); if (s != "") return s; } catch { }
            return Environment.MachineName;
        }
    }

    public static class QualitySettings
    {
        static int level = 3;
        public static int GetQualityLevel() => level;
        public static void SetQualityLevel(int index) => level = Mathf.Clamp(index, 0, 5);
    }

    public class TextAsset : Object
    {
        internal TextAsset(string name, byte[] bytes) { this.name = name; this.bytes = bytes ?? new byte[0]; }
        public byte[] bytes { get; }
        public string text { get { using (var r = new StreamReader(new MemoryStream(bytes), Encoding.UTF8, true)) return r.ReadToEnd(); } }
    }

    // Load: what the host registered, else a file under Resources/ beside the program
    // (.txt -> TextAsset, sound -> AudioClip, .prefab -> an empty template GameObject outside the scene).
    public static class Resources
    {
        internal static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        public static Object Load(string path)
        {
            if (Engine.registered.TryGetValue(path, out var r) && r) return r;
            if (cache.TryGetValue(path, out var c) && c) return c;
            var full = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            string name = Path.GetFileName(path);
            Object o = null;
            if (File.Exists(full + ".txt")) o = new TextAsset(name, File.ReadAllBytes(full + ".txt"));
            else if (File.Exists(full + ".mp3") || File.Exists(full + ".wav") || File.Exists(full + ".ogg")) o = new AudioClip(name);
            else if (File.Exists(full + ".prefab")) o = new GameObject(name) { asset = true };
            if (o != null) cache[path] = o;
            return o;
        }
    }

    public class AssetBundle : Object
    {
        readonly byte[] data;
        internal AssetBundle(byte[] bytes) { data = bytes; }
        /// <summary>
        /// Ignores the name and wraps all the loaded bytes in a new TextAsset, unlike Unity, which
        /// looks the asset up by name and gives null when the bundle has none.
        /// </summary>
        public Object LoadAsset(string name) => new TextAsset(name, data);
        public void Unload(bool unloadAllLoadedObjects) { }
    }

    // Reads only local files (file://); anything else reports an error.
    public class WWW : CustomYieldInstruction, IDisposable
    {
        public string error { get; }
        public byte[] bytes { get; } = new byte[0];
        public WWW(string url)
        {
            if (!url.StartsWith("file://")) { error = "Cannot connect to destination host"; return; }
            try { bytes = File.ReadAllBytes(url.Substring(7)); }
            catch (Exception) { error = "Couldn't open file " + url.Substring(7); }
        }
        public AssetBundle assetBundle => error == null ? new AssetBundle(bytes) : null;
        /// <summary>
        /// Never waits, since the file is read in the constructor, whereas Unity's WWW downloads in
        /// the background and keeps waiting until it is done.
        /// </summary>
        public override bool keepWaiting => false;
        public void Dispose() { }
    }

    public class AndroidJavaObject : IDisposable
    {
        protected readonly string className;
        public AndroidJavaObject(string className) { this.className = className; }
        static string Args(object[] a) => a == null || a.Length == 0 ? "" : " " + string.Join(" ", Array.ConvertAll(a, x => x?.ToString() ?? "null"));
        public void Call(string methodName, params object[] args) => Engine.Log("android: Call " + methodName + Args(args));
        public void CallStatic(string methodName, params object[] args) => Engine.Log("android: CallStatic " + methodName + Args(args));
        /// <summary>
        /// Only logs and gives default(T), unlike Unity, which calls the Java static method and
        /// returns its result.
        /// </summary>
        public T CallStatic<T>(string methodName, params object[] args) { CallStatic(methodName, args); return default(T); }
        public T GetStatic<T>(string fieldName) =>
            typeof(AndroidJavaObject).IsAssignableFrom(typeof(T)) ? (T)Activator.CreateInstance(typeof(T), className + "." + fieldName) : default(T);
        public void Dispose() { }
    }
    public class AndroidJavaClass : AndroidJavaObject { public AndroidJavaClass(string className) : base(className) { } }

    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    public class ExecuteInEditMode : Attribute { }
    public class RequireComponent : Attribute { public RequireComponent(Type t) { } }
    public class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
}
