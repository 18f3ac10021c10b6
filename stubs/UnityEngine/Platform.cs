// Stand-in for UnityEngine's platform classes: Application, Debug, PlayerPrefs, Screen, QualitySettings, Input, Cursor, SystemInfo.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Newtonsoft.Json;
using StandIn;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17 }
    public enum SystemLanguage { Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown, Hindi }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
    public enum LogType { Error, Assert, Warning, Log, Exception }
    public enum FullScreenMode { ExclusiveFullScreen, FullScreenWindow, MaximizedWindow, Windowed }
    public enum CursorLockMode { None, Locked, Confined }
    public enum CursorMode { Auto, ForceSoftware }
    public enum ScreenOrientation { Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5 }
    public enum DeviceType { Unknown, Handheld, Console, Desktop }
    public enum ThreadPriority { Low, BelowNormal, Normal, High = 4 }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        public static event LogCallback logMessageReceivedThreaded;
        public static event Action quitting;
        public static event Func<bool> wantsToQuit;
        public static event Action<bool> focusChanged;
        internal static void RaiseLog(string c, string st, LogType t) { logMessageReceived?.Invoke(c, st, t); logMessageReceivedThreaded?.Invoke(c, st, t); }
        internal static void RaiseQuitting() => quitting?.Invoke();
        internal static void ResetEvents() { logMessageReceived = null; logMessageReceivedThreaded = null; quitting = null; wantsToQuit = null; focusChanged = null; }

        public static string persistentDataPath
        {
            get
            {
                if (Engine.s.persistentDataPath != null) return Engine.s.persistentDataPath;
                var p = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(p)) p = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "standin-player");
                Directory.CreateDirectory(p);
                return Engine.s.persistentDataPath = p;
            }
        }
        public static string dataPath => Path.Combine(Placeholders.RepoRoot ?? AppContext.BaseDirectory, "Data");
        public static string streamingAssetsPath => Path.Combine(dataPath, "StreamingAssets");
        public static string temporaryCachePath { get { var p = Path.Combine(Path.GetTempPath(), "standin-player"); Directory.CreateDirectory(p); return p; } }
        public static string consoleLogPath => "";
        /// <summary>
        /// These flags are fixed here, while Unity reports the real state, so isFocused never goes
        /// false and isBatchMode is true even without -batchmode.
        /// </summary>
        public static bool isEditor => false;
        public static bool isPlaying => true;
        public static bool isFocused => true;
        public static bool isBatchMode => true;
        public static bool isMobilePlatform => false;
        public static bool isConsolePlatform => false;
        public static bool genuine => true;
        public static RuntimePlatform platform => OperatingSystem.IsWindows() ? RuntimePlatform.WindowsPlayer : OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;
        /// <summary>
        /// Read from a text resource named version, trimmed, or 1.0 when there is none, instead of
        /// the version set in the player settings.
        /// </summary>
        public static string version { get { var t = Resources.Load<TextAsset>("version"); return t != null ? t.text.Trim() : "1.0"; } }
        public static string unityVersion => "2022.3.0f1";
        public static string productName => "standin-player";
        public static string companyName => "standin";
        public static string identifier => "standin.player";
        public static string buildGUID => "00000000000000000000000000000000";
        public static int targetFrameRate { get => Engine.s.targetFrameRate; set => Engine.s.targetFrameRate = value; }
        public static bool runInBackground { get => Engine.s.runInBackground; set => Engine.s.runInBackground = value; }
        public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.Normal;
        public static NetworkReachability internetReachability => NetworkReachability.ReachableViaLocalAreaNetwork;
        public static SystemLanguage systemLanguage
        {
            get
            {
                // Takes the culture's English name up to the first space or bracket, so English
                // (United States) gives English; a name with no matching member falls back to
                // English, where Unity would give Unknown.
                var n = CultureInfo.CurrentUICulture.EnglishName.Split(' ', '(')[0];
                return Enum.TryParse(n, out SystemLanguage l) ? l : SystemLanguage.English;
            }
        }
        public static void Quit() => Quit(0);
        /// <summary>
        /// exitCode is unused; once every wantsToQuit handler agrees, only a flag is set for the
        /// host, and the process is not ended here as Unity ends it.
        /// </summary>
        public static void Quit(int exitCode)
        {
            if (wantsToQuit != null) foreach (Func<bool> f in wantsToQuit.GetInvocationList()) if (!f()) return;
            Engine.s.quitRequested = true;
        }
        /// <summary>
        /// Logs the address instead of opening it.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("OpenURL: " + url);
        /// <summary>
        /// Always true, even for scenes Unity would report as unavailable.
        /// </summary>
        public static bool CanStreamedLevelBeLoaded(string name) => true;
        public static void SetStackTraceLogType(LogType t, StackTraceLogType s) { }
    }
    public enum StackTraceLogType { None, ScriptOnly, Full }

    public static class Debug
    {
        public static bool isDebugBuild => false;
        public static bool developerConsoleVisible { get; set; }
        public static ILogger unityLogger { get; } = new Logger();
        static string Str(object m) => m == null ? "Null" : m is IFormattable f ? f.ToString(null, CultureInfo.CurrentCulture) : m.ToString();
        static void Out(string msg, LogType type)
        {
            if (type == LogType.Log || type == LogType.Warning) Console.Out.WriteLine(msg);
            else Console.Error.WriteLine(msg);
            // The stack trace handed to log listeners is always empty, unlike Unity, which fills
            // it.
            Application.RaiseLog(msg, "", type);
        }
        public static void Log(object message) => Out(Str(message), LogType.Log);
        public static void Log(object message, Object context) => Log(message);
        public static void LogFormat(string format, params object[] args) => Log(string.Format(format, args));
        public static void LogFormat(Object context, string format, params object[] args) => Log(string.Format(format, args));
        public static void LogWarning(object message) => Out(Str(message), LogType.Warning);
        public static void LogWarning(object message, Object context) => LogWarning(message);
        public static void LogWarningFormat(string format, params object[] args) => LogWarning(string.Format(format, args));
        public static void LogWarningFormat(Object context, string format, params object[] args) => LogWarning(string.Format(format, args));
        public static void LogError(object message) => Out(Str(message), LogType.Error);
        public static void LogError(object message, Object context) => LogError(message);
        public static void LogErrorFormat(string format, params object[] args) => LogError(string.Format(format, args));
        public static void LogErrorFormat(Object context, string format, params object[] args) => LogError(string.Format(format, args));
        public static void LogException(Exception exception) => Out(exception.ToString(), LogType.Exception);
        public static void LogException(Exception exception, Object context) => LogException(exception);
        public static void LogAssertion(object message) => Out(Str(message), LogType.Assert);
        /// <summary>
        /// Always evaluated here; Unity's Debug.Assert calls are compiled out unless
        /// UNITY_ASSERTIONS is defined.
        /// </summary>
        public static void Assert(bool condition) { if (!condition) Out("Assertion failed", LogType.Assert); }
        public static void Assert(bool condition, object message) { if (!condition) Out(Str(message), LogType.Assert); }
        public static void Assert(bool condition, string message) { if (!condition) Out(message, LogType.Assert); }
        public static void AssertFormat(bool condition, string format, params object[] args) { if (!condition) Out(string.Format(format, args), LogType.Assert); }
        public static void DrawLine(Vector3 start, Vector3 end, Color color = default, float duration = 0f, bool depthTest = true) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color = default, float duration = 0f, bool depthTest = true) { }
        public static void Break() { }
        public static void ClearDeveloperConsole() { }
    }
    public interface ILogger { bool logEnabled { get; set; } LogType filterLogType { get; set; } void Log(object message); void LogWarning(string tag, object message); void LogError(string tag, object message); void LogException(Exception e); }
    public class Logger : ILogger
    {
        public bool logEnabled { get; set; } = true;
        /// <summary>
        /// Stored but never consulted: Unity's Logger drops messages below filterLogType, while
        /// this one logs whenever logEnabled is true.
        /// </summary>
        public LogType filterLogType { get; set; } = LogType.Log;
        public void Log(object message) { if (logEnabled) Debug.Log(message); }
        public void LogWarning(string tag, object message) { if (logEnabled) Debug.LogWarning(tag + ": " + message); }
        public void LogError(string tag, object message) { if (logEnabled) Debug.LogError(tag + ": " + message); }
        public void LogException(Exception e) { if (logEnabled) Debug.LogException(e); }
    }

    // Kept as a JSON file in persistentDataPath; written by Save() and when the host shuts down.
    public static class PlayerPrefs
    {
        internal sealed class Store
        {
            public Dictionary<string, int> ints = new Dictionary<string, int>();
            public Dictionary<string, float> floats = new Dictionary<string, float>();
            public Dictionary<string, string> strings = new Dictionary<string, string>();
        }
        static string FilePath => Path.Combine(Application.persistentDataPath, "playerprefs.json");
        static Store S
        {
            get
            {
                if (Engine.s.prefs != null) return Engine.s.prefs;
                Store st = null;
                try { if (File.Exists(FilePath)) st = JsonConvert.DeserializeObject<Store>(File.ReadAllText(FilePath)); }
                catch (Exception e) { Debug.LogWarning("PlayerPrefs: unreadable file: " + e.Message); }
                return Engine.s.prefs = st ?? new Store();
            }
        }
        static void Drop(string k) { S.ints.Remove(k); S.floats.Remove(k); S.strings.Remove(k); }
        public static void SetInt(string key, int value) { Drop(key); S.ints[key] = value; }
        public static void SetFloat(string key, float value) { Drop(key); S.floats[key] = value; }
        public static void SetString(string key, string value) { Drop(key); S.strings[key] = value ?? ""; }
        public static int GetInt(string key, int defaultValue = 0) => S.ints.TryGetValue(key, out var v) ? v : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) => S.floats.TryGetValue(key, out var v) ? v : defaultValue;
        public static string GetString(string key, string defaultValue = "") => S.strings.TryGetValue(key, out var v) ? v : defaultValue;
        public static bool HasKey(string key) => S.ints.ContainsKey(key) || S.floats.ContainsKey(key) || S.strings.ContainsKey(key);
        public static void DeleteKey(string key) => Drop(key);
        public static void DeleteAll() { S.ints.Clear(); S.floats.Clear(); S.strings.Clear(); }
        public static void Save()
        {
            if (Engine.s.prefs == null) return;
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(Engine.s.prefs, Formatting.Indented));
        }
    }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
        public int refreshRate { get; set; }
        public RefreshRate refreshRateRatio { get => new RefreshRate { numerator = (uint)refreshRate, denominator = 1 }; set => refreshRate = (int)Math.Round(value.value); }
        public override string ToString() => $"{width} x {height} @ {refreshRate}Hz";
    }
    public struct RefreshRate { public uint numerator, denominator; public double value => denominator == 0 ? 0 : (double)numerator / denominator; }

    // The screen keeps what SetResolution and the full-screen mode set, in the player's own file, as Unity does between runs.
    public static class Screen
    {
        /// <summary>
        /// A fixed list offered by resolutions, each size at 60 and 144 Hz, where Unity lists what
        /// the monitor supports.
        /// </summary>
        static readonly int[,] sizes = { { 1280, 720 }, { 1366, 768 }, { 1600, 900 }, { 1920, 1080 }, { 2560, 1440 }, { 3840, 2160 } };
        sealed class Kept { public int width, height, refreshRate; public FullScreenMode mode; }
        static string FilePath => Path.Combine(Application.persistentDataPath, "screen.json");
        static EngineState S
        {
            get
            {
                var st = Engine.s;
                if (st.screenLoaded) return st;
                st.screenLoaded = true;
                try
                {
                    if (File.Exists(FilePath) && JsonConvert.DeserializeObject<Kept>(File.ReadAllText(FilePath)) is Kept k)
                    {
                        st.screenWidth = k.width; st.screenHeight = k.height; st.refreshRate = k.refreshRate; st.fullScreenMode = k.mode;
                    }
                }
                catch (Exception e) { Debug.LogWarning("Screen: unreadable file: " + e.Message); }
                return st;
            }
        }
        static void Keep()
        {
            var st = S;
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(new Kept { width = st.screenWidth, height = st.screenHeight, refreshRate = st.refreshRate, mode = st.fullScreenMode }));
        }
        public static int width => S.screenWidth;
        public static int height => S.screenHeight;
        public static float dpi => 96f;
        public static Resolution currentResolution => new Resolution { width = S.screenWidth, height = S.screenHeight, refreshRate = S.refreshRate };
        public static Resolution[] resolutions
        {
            get
            {
                var l = new Resolution[sizes.GetLength(0) * 2];
                for (int i = 0; i < sizes.GetLength(0); i++)
                {
                    l[i * 2] = new Resolution { width = sizes[i, 0], height = sizes[i, 1], refreshRate = 60 };
                    l[i * 2 + 1] = new Resolution { width = sizes[i, 0], height = sizes[i, 1], refreshRate = 144 };
                }
                return l;
            }
        }
        public static bool fullScreen { get => S.fullScreenMode != FullScreenMode.Windowed; set => fullScreenMode = value ? FullScreenMode.FullScreenWindow : FullScreenMode.Windowed; }
        public static FullScreenMode fullScreenMode { get => S.fullScreenMode; set { S.fullScreenMode = value; Keep(); } }
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
        public static int sleepTimeout { get; set; }
        public static Rect safeArea => new Rect(0, 0, width, height);
        public static void SetResolution(int w, int h, bool full) => SetResolution(w, h, full ? FullScreenMode.FullScreenWindow : FullScreenMode.Windowed, 0);
        public static void SetResolution(int w, int h, bool full, int refresh) => SetResolution(w, h, full ? FullScreenMode.FullScreenWindow : FullScreenMode.Windowed, refresh);
        public static void SetResolution(int w, int h, FullScreenMode mode, int refresh = 0)
        {
            var st = S;
            // Takes effect at once, so Screen.width and height change before the next frame,
            // whereas Unity applies a switch when the current frame ends.
            st.screenWidth = w; st.screenHeight = h; st.fullScreenMode = mode;
            if (refresh > 0) st.refreshRate = refresh;
            Keep();
        }
        public static void SetResolution(int w, int h, FullScreenMode mode, RefreshRate rate) => SetResolution(w, h, mode, (int)Math.Round(rate.value));
    }

    public static class QualitySettings
    {
        public static string[] names => new[] { "Very Low", "Low", "Medium", "High", "Very High", "Ultra" };
        /// <summary>
        /// A negative stored level reads as the highest of the six fixed names; Unity's names come
        /// from the project's quality settings.
        /// </summary>
        public static int GetQualityLevel() => Engine.s.qualityLevel < 0 ? names.Length - 1 : Engine.s.qualityLevel;
        public static void SetQualityLevel(int index, bool applyExpensiveChanges = true) => Engine.s.qualityLevel = Mathf.Clamp(index, 0, names.Length - 1);
        public static int vSyncCount { get; set; } = 1;
        public static int antiAliasing { get; set; }
        public static int masterTextureLimit { get; set; }
        public static int globalTextureMipmapLimit { get; set; }
        public static float shadowDistance { get; set; } = 150f;
        public static float lodBias { get; set; } = 1f;
        public static int pixelLightCount { get; set; } = 4;
        public static AnisotropicFiltering anisotropicFiltering { get; set; }
        public static ShadowQuality shadows { get; set; } = ShadowQuality.All;
        public static ShadowResolution shadowResolution { get; set; } = ShadowResolution.High;
    }
    public enum AnisotropicFiltering { Disable, Enable, ForceEnable }
    public enum ShadowQuality { Disable, HardOnly, All }
    public enum ShadowResolution { Low, Medium, High, VeryHigh }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public struct Touch { public int fingerId { get; set; } public Vector2 position { get; set; } public Vector2 deltaPosition { get; set; } public TouchPhase phase { get; set; } }
    public enum IMECompositionMode { Auto, On, Off }

    // The input device the host is given (StandIn.Host.PressKey, MoveMouse, ...); none given: nothing is pressed.
    public static class Input
    {
        public static bool GetKey(KeyCode key) => Engine.s.keysHeld.Contains(key);
        /// <summary>
        /// Named keys and all named buttons read as not pressed even when held, while Unity looks
        /// up the name and throws for an unknown one.
        /// </summary>
        public static bool GetKey(string name) => false;
        public static bool GetKeyDown(KeyCode key) => Engine.s.keysDown.Contains(key);
        public static bool GetKeyDown(string name) => false;
        public static bool GetKeyUp(KeyCode key) => Engine.s.keysUp.Contains(key);
        public static bool GetKeyUp(string name) => false;
        public static bool GetMouseButton(int button) => GetKey(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonUp(int button) => GetKeyUp(KeyCode.Mouse0 + button);
        public static bool GetButton(string name) => false;
        public static bool GetButtonDown(string name) => false;
        public static bool GetButtonUp(string name) => false;
        // Unity's default "Mouse ScrollWheel" axis: a tenth of the wheel's delta.
        public static float GetAxis(string name) => name == "Mouse ScrollWheel" ? Engine.s.scrollDelta.y * 0.1f : 0f;
        public static float GetAxisRaw(string name) => GetAxis(name);
        public static bool anyKey => Engine.s.keysHeld.Count > 0;
        public static bool anyKeyDown => Engine.s.keysDown.Count > 0;
        public static Vector3 mousePosition => Engine.s.mousePosition;
        public static Vector2 mouseScrollDelta => Engine.s.scrollDelta;
        /// <summary>
        /// False even though mousePosition follows the host's mouse, and inputString stays empty
        /// whatever keys are pressed.
        /// </summary>
        public static bool mousePresent => false;
        public static string inputString => "";
        public static int touchCount => 0;
        public static Touch GetTouch(int i) => throw new ArgumentOutOfRangeException(nameof(i), "No touch input.");
        public static bool touchSupported => false;
        public static bool multiTouchEnabled { get; set; }
        public static IMECompositionMode imeCompositionMode { get; set; }
        public static string compositionString => "";
        public static Vector2 compositionCursorPos { get; set; }
        public static void ResetInputAxes() { }
    }

    public static class Cursor
    {
        public static CursorLockMode lockState { get => Engine.s.cursorLock; set => Engine.s.cursorLock = value; }
        public static bool visible { get => Engine.s.cursorVisible; set => Engine.s.cursorVisible = value; }
        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode mode) { }
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier
        {
            get
            {
                // A SHA-1 of machine and user name as 40 lowercase hex digits, so it is stable
                // between runs but differs for each user on one machine.
                var b = System.Security.Cryptography.SHA1.HashData(System.Text.Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName));
                return Convert.ToHexString(b).ToLowerInvariant();
            }
        }
        public static string deviceName => Environment.MachineName;
        public static string deviceModel => "PC";
        public static DeviceType deviceType => DeviceType.Desktop;
        public static string operatingSystem => Environment.OSVersion.ToString();
        public static OperatingSystemFamily operatingSystemFamily => OperatingSystem.IsWindows() ? OperatingSystemFamily.Windows : OperatingSystem.IsMacOS() ? OperatingSystemFamily.MacOSX : OperatingSystemFamily.Linux;
        public static string processorType => Environment.GetEnvironmentVariable("PROCESSOR_IDENTIFIER") ?? "CPU";
        public static int processorCount => Environment.ProcessorCount;
        public static int processorFrequency => 0;
        /// <summary>
        /// The GC's available memory in MiB, which can be a process or container limit rather than
        /// the machine's installed memory that Unity reports.
        /// </summary>
        public static int systemMemorySize => (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024));
        public static string graphicsDeviceName => "Null Device";
        public static string graphicsDeviceVendor => "";
        public static string graphicsDeviceVersion => "NULL 1.0";
        public static int graphicsMemorySize => 0;
        public static int graphicsShaderLevel => 50;
        public static bool supportsComputeShaders => false;
        public static bool supportsInstancing => false;
        public static int maxTextureSize => 16384;
        public static string unsupportedIdentifier => "n/a";
    }
    public enum OperatingSystemFamily { Other, MacOSX, Windows, Linux }

    public static class GUIUtility
    {
        public static string systemCopyBuffer { get => Engine.s.clipboard; set => Engine.s.clipboard = value ?? ""; }
        public static int hotControl { get; set; }
        public static int keyboardControl { get; set; }
    }

    public class TextEditor
    {
        public string text { get; set; } = "";
        public int cursorIndex { get; set; }
        public int selectIndex { get; set; }
        public string SelectedText => text.Substring(Math.Min(cursorIndex, selectIndex), Math.Abs(cursorIndex - selectIndex));
        public void SelectAll() { selectIndex = 0; cursorIndex = text.Length; }
        public void Copy() { GUIUtility.systemCopyBuffer = SelectedText; }
        public bool Paste() { var c = GUIUtility.systemCopyBuffer; if (string.IsNullOrEmpty(c)) return false; text = text.Remove(Math.Min(cursorIndex, selectIndex), Math.Abs(cursorIndex - selectIndex)).Insert(Math.Min(cursorIndex, selectIndex), c); return true; }
    }

    public static class ScreenCapture
    {
        public static void CaptureScreenshot(string filename) => CaptureScreenshot(filename, 1);
        // Nothing is drawn, so the screenshot is a blank image of the screen's size.
        public static void CaptureScreenshot(string filename, int superSize)
        {
            // superSize is ignored, and the file is written at once, whereas Unity scales the
            // image by superSize and writes it at the end of the frame.
            var t = new Texture2D(Screen.width, Screen.height);
            File.WriteAllBytes(Path.IsPathRooted(filename) ? filename : Path.Combine(Application.persistentDataPath, filename), t.EncodeToPNG());
        }
    }
}
