// Stand-in of the Unity engine (application, device, console, prefs, input and screen), written from the project's callers.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text.Json;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android, LinuxPlayer }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
    public enum SystemLanguage { ChineseSimplified, English, Unknown }
    public enum BatteryStatus { Unknown }
    public enum DeviceType { Unknown, Desktop }

    public static class Debug
    {
        private static readonly object Gate = new object();

        public static void Log(object message) { Write(Console.Out, message, LogType.Log); }
        public static void LogWarning(object message) { Write(Console.Out, message, LogType.Warning); }
        public static void LogError(object message) { Write(Console.Error, message, LogType.Error); }
        public static void LogException(Exception exception) { Write(Console.Error, exception, LogType.Exception); }

        private static void Write(TextWriter writer, object message, LogType type)
        {
            var text = message == null ? "Null" : message.ToString();
            lock (Gate)
            {
                writer.WriteLine(text);
                writer.Flush();
            }
            Application.RaiseLog(text, type == LogType.Exception ? text : "", type);
        }
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        internal static void RaiseLog(string condition, string stackTrace, LogType type) => logMessageReceived?.Invoke(condition, stackTrace, type);

        public static readonly List<string> OpenedUrls = new List<string>();
        public static int targetFrameRate { get; set; } = -1;
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        public static SystemLanguage systemLanguage => SystemLanguage.ChineseSimplified;
        public static string version => Env("UNITY_APP_VERSION") ?? "1.0.0";
        public static NetworkReachability internetReachability =>
            Env("UNITY_OFFLINE") == "1" ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork;

        public static string persistentDataPath
        {
            get
            {
                var path = Path.GetFullPath(Env("UNITY_PERSISTENT_DATA_PATH") ?? Path.Combine(Directory.GetCurrentDirectory(), ".wing-data"));
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static string dataPath
        {
            get
            {
                var root = FindRoot(Directory.GetCurrentDirectory()) ?? FindRoot(AppContext.BaseDirectory) ?? Directory.GetCurrentDirectory();
                return Path.Combine(root, "002_Wing");
            }
        }

        public static string streamingAssetsPath => Path.Combine(dataPath, "StreamingAssets");

        public static void OpenURL(string url)
        {
            Debug.Log("OpenURL " + url);
            lock (OpenedUrls) OpenedUrls.Add(url);
        }

        public static void Quit() { Debug.Log("Application.Quit"); }

        internal static string Env(string name)
        {
            var value = Environment.GetEnvironmentVariable(name);
            return string.IsNullOrEmpty(value) ? null : value;
        }

        private static string FindRoot(string start)
        {
            for (var dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
                if (Directory.Exists(Path.Combine(dir.FullName, "002_Wing", "Resources"))) return dir.FullName;
            return null;
        }
    }

    public static class SystemInfo
    {
        public static string operatingSystem => RuntimeInformation.OSDescription;
        public static string deviceName => Environment.MachineName;
        public static string deviceModel => "Linux host";
        public static int systemMemorySize => (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes >> 20);
        public static string graphicsDeviceName => "None";
        public static int graphicsMemorySize => 0;
        public static int graphicsShaderLevel => 0;
        public static int graphicsDeviceID => 0;
        public static bool supportsShadows => false;
        public static float batteryLevel => -1f;
        public static BatteryStatus batteryStatus => BatteryStatus.Unknown;
        public static DeviceType deviceType => DeviceType.Desktop;
    }

    public static class PlayerPrefs
    {
        private static readonly object Gate = new object();
        private static Dictionary<string, string> values;
        private static string loadedFrom;

        public static string GetString(string key, string defaultValue = "")
        {
            lock (Gate) return Values().TryGetValue(key, out var v) ? v : defaultValue;
        }

        public static void SetString(string key, string value) { Change(d => d[key] = value ?? ""); }
        public static void DeleteKey(string key) { Change(d => d.Remove(key)); }
        public static void DeleteAll() { Change(d => d.Clear()); }

        private static string FilePath => Path.Combine(Application.persistentDataPath, "playerprefs.json");

        private static Dictionary<string, string> Values()
        {
            var file = FilePath;
            if (values == null || loadedFrom != file)
            {
                values = File.Exists(file) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file)) : new Dictionary<string, string>();
                loadedFrom = file;
            }
            return values;
        }

        private static void Change(Action<Dictionary<string, string>> change)
        {
            lock (Gate)
            {
                var d = Values();
                change(d);
                File.WriteAllText(loadedFrom, JsonSerializer.Serialize(d));
            }
        }
    }

    public static class Screen
    {
        public static int width => 750;
        public static int height => 1334;
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        public static Touch[] touches { get; set; } = new Touch[0];
        public static bool[] MouseButtons { get; } = new bool[3];
        public static bool[] MouseButtonsDown { get; } = new bool[3];
        public static Dictionary<string, float> Axes { get; } = new Dictionary<string, float>();
        public static int touchCount => touches.Length;
        public static Touch GetTouch(int index) => touches[index];
        public static bool GetMouseButton(int button) => MouseButtons[button];
        public static bool GetMouseButtonDown(int button) => MouseButtonsDown[button];
        public static float GetAxis(string axisName) => Axes.TryGetValue(axisName, out var v) ? v : 0f;
    }
}
