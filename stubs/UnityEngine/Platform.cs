// Stand-in for Unity's platform services: Input (set by the host), PlayerPrefs (kept in the file
// that PLAYERPREFS names, in memory when it is unset), SceneManager, Application (PLATFORM,
// SYSTEM_LANGUAGE), Screen (SCREEN), Debug, Social, the Android device (ANDROID_PACKAGES) and WWW.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public enum KeyCode
    {
        None, Backspace, Tab, Return, Escape, Space, UpArrow, DownArrow, RightArrow, LeftArrow,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Vector2 position;
        public TouchPhase phase;
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();
        static readonly List<Touch> touchList = new List<Touch>();
        static bool mouseHeld;

        public static Vector3 mousePosition { get; private set; }
        public static bool GetKey(KeyCode key) => held.Contains(key) || pressed.Contains(key);
        public static bool GetKeyDown(KeyCode key) => pressed.Contains(key);
        /// <summary>
        /// Only button 0 can ever read as held in this stub, whereas Unity also reports buttons 1
        /// and 2.
        /// </summary>
        public static bool GetMouseButton(int button) => button == 0 && mouseHeld;
        public static Touch[] touches => touchList.ToArray();
        public static int touchCount => touchList.Count;
        public static Touch GetTouch(int index) => touchList[index];

        /// <summary>Host input: a key pressed for one frame, held, or released.</summary>
        public static void PressKey(KeyCode key) => pressed.Add(key);
        public static void HoldKey(KeyCode key, bool down)
        {
            if (down) { held.Add(key); pressed.Add(key); }
            else held.Remove(key);
        }

        /// <summary>Host input: the left mouse button at a screen point.</summary>
        public static void SetMouse(float x, float y, bool down)
        {
            mousePosition = new Vector3(x, y, 0);
            mouseHeld = down;
        }

        /// <summary>Host input: one finger; it began or ended this frame, and moves the mouse too.</summary>
        public static void SetTouch(float x, float y, TouchPhase phase)
        {
            touchList.Clear();
            touchList.Add(new Touch { position = new Vector2(x, y), phase = phase });
            mousePosition = new Vector3(x, y, 0);
        }

        internal static void EndFrame()
        {
            pressed.Clear();
            for (int i = touchList.Count - 1; i >= 0; i--)
            {
                if (touchList[i].phase == TouchPhase.Ended) touchList.RemoveAt(i);
                else touchList[i] = new Touch { position = touchList[i].position, phase = TouchPhase.Stationary };
            }
        }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;

        static string FilePath => Environment.GetEnvironmentVariable("PLAYERPREFS");

        static Dictionary<string, object> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, object>();
                if (!string.IsNullOrEmpty(FilePath) && File.Exists(FilePath))
                    foreach (string line in File.ReadAllLines(FilePath))
                    {
                        string[] p = line.Split('\t', 3);
                        if (p.Length < 3) continue;
                        values[p[1]] = p[0] == "i" ? int.Parse(p[2], CultureInfo.InvariantCulture)
                            : p[0] == "f" ? float.Parse(p[2], CultureInfo.InvariantCulture) : (object)p[2];
                    }
                return values;
            }
        }

        static void Set(string key, object value)
        {
            Values[key] = value;
            if (string.IsNullOrEmpty(FilePath)) return;
            // Every set rewrites the whole file at once as tab-separated type, key and value
            // lines, whereas Unity keeps changes in memory until PlayerPrefs.Save or quit.
            File.WriteAllLines(FilePath, values.Select(kv => (kv.Value is int ? "i" : kv.Value is float ? "f" : "s") + "\t" + kv.Key + "\t"
                + Convert.ToString(kv.Value, CultureInfo.InvariantCulture)));
        }

        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) => Values.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetFloat(string key, float value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value);

        public static void DeleteAll()
        {
            Values.Clear();
            if (!string.IsNullOrEmpty(FilePath) && File.Exists(FilePath)) File.Delete(FilePath);
        }

        internal static IEnumerable<KeyValuePair<string, object>> All() => Values.OrderBy(kv => kv.Key, StringComparer.Ordinal);
    }

    public enum RuntimePlatform { OSXPlayer, WindowsPlayer, LinuxPlayer, IPhonePlayer, Android, WebGLPlayer }

    public enum SystemLanguage
    {
        Belarusian, English, Estonian, French, German, Latvian, Lithuanian, Russian, Spanish, Ukrainian, Unknown
    }

    public static class Application
    {
        static T FromEnvironment<T>(string name, T fallback) where T : struct =>
            Enum.TryParse(Environment.GetEnvironmentVariable(name), true, out T v) ? v : fallback;

        /// <summary>
        /// Unity reports the platform actually running; this stub parses PLATFORM ignoring case and
        /// falls back to LinuxPlayer when it is unset or names no member.
        /// </summary>
        public static RuntimePlatform platform => FromEnvironment("PLATFORM", RuntimePlatform.LinuxPlayer);
        public static SystemLanguage systemLanguage => FromEnvironment("SYSTEM_LANGUAGE", SystemLanguage.English);
        public static event Action<string, string, LogType> logMessageReceived;

        public static void Quit()
        {
            Debug.Log("quit");
            Engine.QuitRequested = true;
        }

        /// <summary>
        /// Unity opens the address in the browser; this stub only logs it.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("url " + url);

        internal static void Report(string message, string trace, LogType type) => logMessageReceived?.Invoke(message, trace, type);
    }

    public static class Screen
    {
        static int Size(int index)
        {
            string[] p = (Environment.GetEnvironmentVariable("SCREEN") ?? "").Split('x');
            // SCREEN set to "1280x720" gives 1280 and 720, and an unset or malformed part falls
            // back to 1920 or 1080, where Unity reports the real window.
            return p.Length == 2 && int.TryParse(p[index], out int v) ? v : index == 0 ? 1920 : 1080;
        }
        public static int width => Size(0);
        public static int height => Size(1);
        public static Resolution currentResolution => new Resolution { width = width, height = height };
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Debug
    {
        /// <summary>
        /// Unity also writes the message to the player log and passes a stack trace; this stub only
        /// raises logMessageReceived, with an empty trace.
        /// </summary>
        public static void Log(object message) => Application.Report(message?.ToString(), "", LogType.Log);

        public static void LogException(Exception exception)
        {
            Console.Error.WriteLine(exception);
            Application.Report(exception.Message, exception.StackTrace, LogType.Exception);
        }
    }

    /// <summary>The device: a launch intent for an app that ANDROID_PACKAGES lists, else null.</summary>
    public class AndroidJavaObject
    {
        readonly string className;
        public AndroidJavaObject(string className, params object[] args) { this.className = className; }

        public T GetStatic<T>(string fieldName) => (T)(object)new AndroidJavaObject(className + "." + fieldName);

        public T Call<T>(string methodName, params object[] args)
        {
            if (methodName == "getPackageManager") return (T)(object)new AndroidJavaObject("android.content.pm.PackageManager");
            if (methodName == "getLaunchIntentForPackage")
            {
                string[] installed = (Environment.GetEnvironmentVariable("ANDROID_PACKAGES") ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
                return installed.Contains((string)args[0]) ? (T)(object)new AndroidJavaObject("android.content.Intent") : default;
            }
            throw new InvalidOperationException(className + "." + methodName + " is not answered by the device stand-in");
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }

    /// <summary>A real HTTP GET with HttpClient, which follows http_proxy.</summary>
    public class WWW : YieldInstruction
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        readonly Task<string> request;
        public string error { get; private set; }

        public WWW(string url) { request = client.GetStringAsync(url); }

        /// <summary>Waits for the reply the first time it is asked, so a frame sees it whole.</summary>
        public bool isDone
        {
            // In Unity, isDone only polls; here reading it blocks until the request finishes or
            // fails, and it then always gives true.
            get
            {
                try { request.Wait(); }
                catch (AggregateException e) { error = e.InnerException?.Message; }
                return true;
            }
        }

        public string text => isDone && error == null ? request.Result : "";
    }

    public static class Social
    {
        public static ISocialPlatform Active { get; set; } = new LocalPlatform();
        public static ILocalUser localUser => Active.localUser;
        public static void ReportProgress(string achievementID, double progress, Action<bool> callback) => Active.ReportProgress(achievementID, progress, callback);
        public static void ReportScore(long score, string board, Action<bool> callback) => Active.ReportScore(score, board, callback);
        public static void ShowAchievementsUI() => Active.ShowAchievementsUI();
        public static void ShowLeaderboardUI() => Active.ShowLeaderboardUI();

        /// <summary>No social service: nobody is signed in and every report fails.</summary>
        class LocalPlatform : ISocialPlatform, ILocalUser
        {
            public ILocalUser localUser => this;
            public bool authenticated => false;
            public void Authenticate(Action<bool> callback) => callback(false);
            public void ReportProgress(string id, double progress, Action<bool> callback) => callback(false);
            public void ReportScore(long score, string board, Action<bool> callback) => callback(false);
            public void ShowAchievementsUI() { }
            public void ShowLeaderboardUI() { }
        }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportProgress(string achievementID, double progress, Action<bool> callback);
        void ReportScore(long score, string board, Action<bool> callback);
        void ShowAchievementsUI();
        void ShowLeaderboardUI();
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() => new Scene { buildIndex = Engine.activeScene };
        public static void LoadScene(int sceneBuildIndex) => Engine.RequestScene(sceneBuildIndex);
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) => Engine.RequestScene(sceneBuildIndex);
    }
}
