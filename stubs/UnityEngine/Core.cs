// Stand-in for the engine's services: time, logging, application paths and settings, screen and
// input, resources and prefabs, PlayerPrefs, JsonUtility, sound, images and web requests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    public static class Debug
    {
        /// <summary>Where the log goes; the host collects it.</summary>
        public static Action<string> Sink = Console.WriteLine;
        public static void Log(object message) { Sink(message == null ? "Null" : message.ToString()); }
        public static void LogError(object message) { Sink("Error: " + message); }
        public static void LogException(Exception e) { Sink("Exception: " + e); }
    }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        /// <summary>PERSISTENT_DATA_PATH, else save/ in the working folder.</summary>
        public static string persistentDataPath
        {
            get
            {
                string p = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                p = Path.GetFullPath(string.IsNullOrEmpty(p) ? "save" : p);
                Directory.CreateDirectory(p);
                return p;
            }
        }
        public static string streamingAssetsPath { get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "StreamingAssets"); } }
        /// <summary>A network unless a test sets it otherwise.</summary>
        public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static bool quitRequested;
        /// <summary>
        /// Only logs the address, where Unity hands it to the system to open.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("[open] " + url); }
        /// <summary>
        /// Nothing stops here: quitRequested is set and the call is logged, where Unity ends the
        /// player in a build.
        /// </summary>
        public static void Quit() { quitRequested = true; Debug.Log("[quit]"); }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed, writable fields, unlike Unity's read-only Screen.width and Screen.height, which
        /// follow the display.
        /// </summary>
        public static int width = 640;
        public static int height = 1136;
    }

    public enum KeyCode { None, Escape }
    public static class Input
    {
        public static Vector3 mousePosition;
        public static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        public static bool GetKey(KeyCode key) { return held.Contains(key); }
    }

    public class Camera : Behaviour
    {
        static Camera main_;
        /// <summary>
        /// Unity returns the enabled camera tagged MainCamera, or null when there is none; this
        /// always gives one camera, made on first use.
        /// </summary>
        public static Camera main { get { return main_ ?? (main_ = new Camera()); } }
        /// <summary>
        /// Returns the point unchanged, with none of the camera projection that Unity applies.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position) { return position; }
    }

    public static class Resources
    {
        /// <summary>
        /// Prefabs come from the host's table; art and sound are not here, so they stay null.
        /// </summary>
        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
        public static Object Load(string path, Type type)
        {
            if (path.StartsWith("Prefabs/") && Runtime.PrefabMaker != null && (type == typeof(Object) || type == typeof(GameObject)))
            {
                string name = path.Substring("Prefabs/".Length);
                var asset = new GameObject(name, true);
                asset.maker = () => Runtime.PrefabMaker(path);
                return asset;
            }
            if (type == typeof(AudioClip)) Debug.Log("[sound] not there: " + path);
            return null;
        }
        /// <summary>
        /// Nothing is unloaded; the operation is already done when it is returned.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true }; }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;
        /// <summary>
        /// Prefs live in a text file, one escaped key and value per line split by a tab, in place
        /// of Unity's registry or plist storage. The file is read once, on first access, and again
        /// after Reload.
        /// </summary>
        static string File_ { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }
        static Dictionary<string, string> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, string>();
                if (File.Exists(File_))
                    foreach (string line in File.ReadAllLines(File_))
                    {
                        int tab = line.IndexOf('\t');
                        if (tab > 0) values[Unescape(line.Substring(0, tab))] = Unescape(line.Substring(tab + 1));
                    }
                return values;
            }
        }
        static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n"); }
        static string Unescape(string s)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] != '\\' || i + 1 == s.Length) { sb.Append(s[i]); continue; }
                char n = s[++i];
                sb.Append(n == 't' ? '\t' : n == 'n' ? '\n' : n);
            }
            return sb.ToString();
        }
        /// <summary>Forgets what was read, so the file is read again (after the host wipes it).</summary>
        public static void Reload() { values = null; }
        public static void SetString(string key, string value) { Values[key] = value; }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue) { string v; return Values.TryGetValue(key, out v) ? v : defaultValue; }
        public static void SetInt(string key, int value) { Values[key] = value.ToString(CultureInfo.InvariantCulture); }
        public static int GetInt(string key, int defaultValue = 0) { string v; int r; return Values.TryGetValue(key, out v) && int.TryParse(v, out r) ? r : defaultValue; }
        public static void SetFloat(string key, float value) { Values[key] = value.ToString("R", CultureInfo.InvariantCulture); }
        public static float GetFloat(string key, float defaultValue = 0) { string v; float r; return Values.TryGetValue(key, out v) && float.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out r) ? r : defaultValue; }
        public static void DeleteKey(string key) { Values.Remove(key); }
        /// <summary>
        /// Only this call writes the file; Unity also writes prefs on its own when the application
        /// quits.
        /// </summary>
        public static void Save()
        {
            File.WriteAllLines(File_, Values.Select(kv => Escape(kv.Key) + "\t" + Escape(kv.Value)));
        }
    }

    public class AudioClip : Object
    {
        /// <summary>Seconds; 0 when not known, and such a clip ends at once.</summary>
        public float length;
        public AudioDataLoadState loadState = AudioDataLoadState.Loaded;
    }
    public enum AudioDataLoadState { Unloaded, Loading, Loaded, Failed }

    public class AudioSource : Behaviour
    {
        AudioClip clip_;
        float startedAt;
        bool playing;
        public float volume = 1f;
        public bool loop;
        public AudioClip clip { get { return clip_; } set { clip_ = value; playing = false; } }
        /// <summary>
        /// The setter ignores the value, where Unity seeks to that point in the clip.
        /// </summary>
        public float time { get { return isPlaying ? Time.time - startedAt : 0; } set { } }
        /// <summary>Plays for the clip's length in game time; no clip, or an unknown length, ends at once.</summary>
        public bool isPlaying
        {
            get
            {
                if (!playing || clip_ == null || clip_.length <= 0) return false;
                return loop || Time.time - startedAt < clip_.length;
            }
        }
        public void Play()
        {
            playing = true;
            startedAt = Time.time;
            if (clip_ != null) Debug.Log("[sound] " + gameObject.name + " plays " + clip_.name + (volume <= 0 ? " (muted)" : ""));
        }
        public void Stop() { playing = false; }
        public void Pause() { playing = false; }
        /// <summary>
        /// Unity resumes from where Pause left off, but here startedAt is kept, so the paused span
        /// counts toward the clip's length.
        /// </summary>
        public void UnPause() { if (clip_ != null) { playing = true; } }
    }

    public class Texture : Object { public int width, height; }
    public class Texture2D : Texture
    {
        public byte[] data;
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        /// <summary>
        /// Keeps the raw bytes and the given size, and always returns true; Unity decodes PNG or
        /// JPG, takes the image's size, and returns false on bad data.
        /// </summary>
        public bool LoadImage(byte[] bytes) { data = bytes; return true; }
    }
    public class Sprite : Object
    {
        public Texture2D texture;
        public Rect rect;
        /// <summary>
        /// The pivot is ignored.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { texture = texture, rect = rect }; }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true, blocksRaycasts = true;
    }

    public static class ScreenCapture
    {
        /// <summary>No renderer here: the shot is a blank file at that name in the persistent folder.</summary>
        public static void CaptureScreenshot(string filename)
        {
            File.WriteAllBytes(Path.Combine(Application.persistentDataPath, filename), new byte[0]);
            Debug.Log("[screenshot] " + filename);
        }
    }

    /// <summary>
    /// A web request, done at once. file:// reads the file; any other address goes to
    /// CONTENT_SERVER in place of its scheme and host, with its path and query kept.
    /// </summary>
    public class WWW : CustomYieldInstruction, IDisposable
    {
        public readonly string url;
        public byte[] bytes { get; private set; }
        public string error { get; private set; }
        public bool isDone { get { return true; } }
        public float progress { get { return 1f; } }
        public string text { get { return bytes == null ? "" : Encoding.UTF8.GetString(bytes); } }
        public override bool keepWaiting { get { return false; } }

        public WWW(string url)
        {
            this.url = url;
            try
            {
                if (url.StartsWith("file://"))
                {
                    string path = url.Substring("file://".Length);
                    if (File.Exists(path)) bytes = File.ReadAllBytes(path);
                    else if (path.EndsWith(".mp3")) bytes = new byte[0]; // sound that is not here is silent, as everywhere
                    else error = "Couldn't open file " + path;
                    return;
                }
                if (Application.internetReachability == NetworkReachability.NotReachable) { error = "Cannot resolve destination host"; return; }
                var request = (HttpWebRequest)WebRequest.Create(Rewrite(url));
                // The request blocks the caller for up to 10 seconds; Unity's WWW loads in the
                // background while isDone is false.
                request.Timeout = 10000;
                using (var response = (HttpWebResponse)request.GetResponse())
                using (var body = new MemoryStream())
                {
                    response.GetResponseStream().CopyTo(body);
                    bytes = body.ToArray();
                }
            }
            catch (WebException e)
            {
                var r = e.Response as HttpWebResponse;
                error = r != null ? (int)r.StatusCode + " " + r.StatusDescription : e.Message;
            }
        }

        public static string Rewrite(string url)
        {
            string server = Environment.GetEnvironmentVariable("CONTENT_SERVER");
            if (string.IsNullOrEmpty(server)) return url;
            var u = new Uri(url);
            return server.TrimEnd('/') + u.PathAndQuery;
        }

        public AudioClip GetAudioClip()
        {
            // No audio is decoded: the clip has only a name, length 0 and loadState Loaded, so an
            // AudioSource playing it ends at once.
            return new AudioClip { name = url.StartsWith("file://") ? url.Substring(7) : url };
        }
        /// <summary>
        /// Gives a 2 by 2 texture that holds the raw bytes, where Unity decodes the image.
        /// </summary>
        public Texture2D texture { get { var t = new Texture2D(2, 2); t.LoadImage(bytes); return t; } }
        public void Dispose() { }
    }
}
