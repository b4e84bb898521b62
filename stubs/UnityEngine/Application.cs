// Stand-in for UnityEngine.Application, AsyncOperation, Debug, PlayerPrefs, Resources and TextAsset.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public sealed class Application
    {
        internal static string loadedLevelNameValue = "", dataPathValue, persistentPath, tempPath;

        /// <summary>Standalone desktop player of the host: WindowsPlayer on Windows, LinuxPlayer elsewhere.</summary>
        public static RuntimePlatform platform { get { return OperatingSystem.IsWindows() ? RuntimePlatform.WindowsPlayer : RuntimePlatform.LinuxPlayer; } }
        public static bool isEditor { get { return false; } }
        public static bool isPlaying { get { return true; } }
        /// <summary>
        /// This is the program's own folder, where a Unity standalone player gives the _Data folder
        /// beside its executable.
        /// </summary>
        public static string dataPath { get { return dataPathValue ?? AppContext.BaseDirectory.TrimEnd('/', '\\').Replace('\\', '/'); } }
        public static string streamingAssetsPath { get { return dataPath + "/StreamingAssets"; } }
        /// <summary>
        /// This path and temporaryCachePath stay empty until Engine.SetDataPath gives a folder;
        /// Unity always gives per-user folders.
        /// </summary>
        public static string persistentDataPath { get { return persistentPath ?? ""; } }
        public static string temporaryCachePath { get { return tempPath ?? ""; } }
        public static string loadedLevelName { get { return loadedLevelNameValue; } }
        public static int loadedLevel { get { return Engine.Scenes.IndexOf(loadedLevelNameValue); } }
        public static int levelCount { get { return Engine.Scenes.Count; } }
        public static int targetFrameRate { get; set; } = -1;
        public static bool runInBackground { get; set; }

        public static void LoadLevel(string name) { Engine.RequestLevel(name, false, false); }
        public static void LoadLevel(int index) { LoadLevel(Engine.Scenes[index]); }
        public static void LoadLevelAdditive(string name) { Engine.RequestLevel(name, true, false); }
        public static AsyncOperation LoadLevelAsync(string levelName) { return Engine.RequestLevel(levelName, false, true); }
        public static AsyncOperation LoadLevelAsync(int index) { return LoadLevelAsync(Engine.Scenes[index]); }
        /// <summary>
        /// Both overloads answer true even for a level that doesn't exist; Unity answers false for
        /// a level not in the build.
        /// </summary>
        public static bool CanStreamedLevelBeLoaded(string levelName) { return true; }
        public static bool CanStreamedLevelBeLoaded(int levelIndex) { return true; }
        public static float GetStreamProgressForLevel(string levelName) { return 1f; }
        public static float GetStreamProgressForLevel(int levelIndex) { return 1f; }

        /// <summary>
        /// Unity closes the player, but here the program keeps running. The first call sets
        /// Engine.QuitRequested and sends OnApplicationQuit, later calls do nothing, and the driver
        /// decides when to stop.
        /// </summary>
        public static void Quit()
        {
            if (Engine.QuitRequested) return;
            Engine.QuitRequested = true;
            Engine.Broadcast("OnApplicationQuit");
        }

        /// <summary>
        /// Only writes the address to the console; Unity opens it in the system's browser.
        /// </summary>
        public static void OpenURL(string url) { Console.WriteLine("Application.OpenURL: " + url); }
        /// <summary>
        /// Writes no file, unlike Unity, which saves a screenshot under the given name.
        /// </summary>
        public static void CaptureScreenshot(string filename) { }

        internal static void SetPersistentPath(string path)
        {
            persistentPath = path;
            tempPath = path == null ? null : Path.Combine(path, "Temp");
        }

        internal static void Reset() { loadedLevelNameValue = ""; dataPathValue = persistentPath = tempPath = null; targetFrameRate = -1; runInBackground = false; }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
        public int priority { get; set; }
        public bool allowSceneActivation { get; set; } = true;
    }

    public sealed class Debug
    {
        public static bool isDebugBuild { get { return false; } }
        public static void Log(object message) { Console.WriteLine(message); }
        public static void Log(object message, Object context) { Console.WriteLine(message); }
        public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
        public static void LogWarning(object message, Object context) { LogWarning(message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
        public static void LogError(object message, Object context) { LogError(message); }
        public static void LogException(Exception exception) { Console.WriteLine("Exception: " + exception); }
        public static void LogException(Exception exception, Object context) { LogException(exception); }
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
        public static void Break() { }
    }

    /// <summary>Kept in "PlayerPrefs.txt" under Application.persistentDataPath, written on every change.</summary>
    public sealed class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        static string FilePath { get { return string.IsNullOrEmpty(Application.persistentDataPath) ? null : Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

        internal static void Load()
        {
            values.Clear();
            // (also called by Engine.Reset with no folder set: empties the in-memory values)
            string path = FilePath;
            if (path == null || !File.Exists(path)) return;
            foreach (string line in File.ReadAllLines(path))
            {
                string[] p = line.Split('\t');
                if (p.Length != 3) continue;
                string key = Unescape(p[1]), v = Unescape(p[2]);
                if (p[0] == "i") values[key] = int.Parse(v, System.Globalization.CultureInfo.InvariantCulture);
                else if (p[0] == "f") values[key] = float.Parse(v, System.Globalization.CultureInfo.InvariantCulture);
                else values[key] = v;
            }
        }

        public static void Save()
        {
            string path = FilePath;
            if (path == null) return;
            StringBuilder sb = new StringBuilder();
            foreach (KeyValuePair<string, object> kv in values)
            {
                string type = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
                string v = kv.Value is float f ? f.ToString("R", System.Globalization.CultureInfo.InvariantCulture) : Convert.ToString(kv.Value, System.Globalization.CultureInfo.InvariantCulture);
                sb.Append(type).Append('\t').Append(Escape(kv.Key)).Append('\t').Append(Escape(v)).Append('\n');
            }
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, sb.ToString());
        }

        static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }
        static string Unescape(string s)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] != '\\' || i + 1 == s.Length) { sb.Append(s[i]); continue; }
                char c = s[++i];
                sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Every Set also rewrites the file, whereas Unity keeps changes in memory until Save is
        /// called or the application quits.
        /// </summary>
        static void Set(string key, object value) { values[key] = value; Save(); }
        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value ?? ""); }
        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { return values.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
        public static float GetFloat(string key) { return GetFloat(key, 0f); }
        public static float GetFloat(string key, float defaultValue) { return values.TryGetValue(key, out object v) && v is float f ? f : defaultValue; }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue) { return values.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
        public static bool HasKey(string key) { return values.ContainsKey(key); }
        public static void DeleteKey(string key) { if (values.Remove(key)) Save(); }
        public static void DeleteAll() { values.Clear(); Save(); }
    }

    public class TextAsset : Object
    {
        byte[] data = new byte[0];

        public TextAsset() { }
        internal TextAsset(string name, byte[] bytes) { this.name = name; data = bytes; }

        public string text { get { return new UTF8Encoding(false).GetString(data).TrimStart('\uFEFF'); } }
        public byte[] bytes { get { return data; } }
        public override string ToString() { return text; }
    }

    /// <summary>
    /// Load(path): an object registered with Engine.RegisterResource, else a TextAsset read from
    /// &lt;program folder&gt;/Resources/&lt;path&gt;.&lt;any extension&gt; (case-insensitive), else null.
    /// </summary>
    public sealed class Resources
    {
        static readonly Dictionary<string, TextAsset> texts = new Dictionary<string, TextAsset>(StringComparer.OrdinalIgnoreCase);

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
        public static Object Load(string path, Type systemTypeInstance)
        {
            foreach (Object reg in Engine.FindResources(path))
            {
                if (systemTypeInstance.IsInstanceOfType(reg)) return reg;
                if (reg is GameObject g && typeof(Component).IsAssignableFrom(systemTypeInstance)) return g.GetComponent(systemTypeInstance);
            }
            // Files on disk load only as a TextAsset. Asking for a type a TextAsset can't be
            // assigned to, such as a texture, gives null here, where Unity would load that asset
            // from a Resources folder.
            if (!systemTypeInstance.IsAssignableFrom(typeof(TextAsset))) return null;
            if (texts.TryGetValue(path, out TextAsset cached)) return cached;
            string file = FindFile(path);
            if (file == null) return null;
            TextAsset asset = new TextAsset(Path.GetFileNameWithoutExtension(file), File.ReadAllBytes(file));
            texts[path] = asset;
            return asset;
        }

        public static Object[] LoadAll(string path) { return LoadAll(path, typeof(Object)); }
        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            List<Object> list = new List<Object>();
            string folder = path.TrimEnd('/') + "/";
            // Only objects given to Engine.RegisterResource are found; files under the Resources
            // folder on disk are not listed, unlike Unity, which loads the assets in the folder.
            foreach (Object o in Engine.ResourcesUnder(path.Length == 0 ? "" : folder)) if (systemTypeInstance.IsInstanceOfType(o)) list.Add(o);
            return list.ToArray();
        }

        /// <summary>
        /// Nothing is unloaded; the operation comes back already done.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true, progress = 1f }; }

        static string FindFile(string path)
        {
            string dir = Path.Combine(AppContext.BaseDirectory, "Resources");
            string[] parts = path.Replace('\\', '/').Split('/');
            for (int i = 0; i < parts.Length; i++)
            {
                if (!Directory.Exists(dir)) return null;
                string match = null;
                if (i < parts.Length - 1)
                {
                    foreach (string d in Directory.GetDirectories(dir))
                        if (string.Equals(Path.GetFileName(d), parts[i], StringComparison.OrdinalIgnoreCase)) { match = d; break; }
                }
                else
                {
                    foreach (string f in Directory.GetFiles(dir))
                        if (string.Equals(Path.GetFileNameWithoutExtension(f), parts[i], StringComparison.OrdinalIgnoreCase) && !f.EndsWith(".meta")) { match = f; break; }
                }
                if (match == null) return null;
                dir = match;
            }
            return dir;
        }

        internal static void Reset() { texts.Clear(); }
    }
}
