// Stand-in for Unity's Application, Debug, SystemInfo, Screen and PlayerPrefs (engine not rebuilt): the log goes
// to the console and Application.logMessageReceived; OpenURL/Quit are logged; prefs live in memory.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum LogType { Error, Assert, Warning, Log, Exception }
    public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }
    public enum RuntimePlatform { IPhonePlayer = 8, Android = 11 }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;

        public static NetworkReachability internetReachability { get; set; }
        public static RuntimePlatform platform { get; set; }
        public static int targetFrameRate { get; set; }
        public static string version { get; set; }
        // Stand-in only: set by Quit().
        public static bool QuitRequested { get; private set; }

        static Application() => ResetAll();

        public static void OpenURL(string url) => Debug.Log("Application.OpenURL: " + url);
        public static void Quit()
        {
            Debug.Log("Application.Quit");
            QuitRequested = true;
            // Nothing shuts down here: scripts get OnApplicationQuit and QuitRequested turns true,
            // whereas Unity's player quits.
            Engine.Broadcast(m => m._msgs.OnApplicationQuit);
        }

        internal static void Raise(string condition, string stackTrace, LogType type) => logMessageReceived?.Invoke(condition, stackTrace, type);

        internal static void ResetAll()
        {
            internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            platform = RuntimePlatform.Android;
            targetFrameRate = -1;
            version = "1.0";
            QuitRequested = false;
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Write(message, LogType.Log);
        public static void Log(object message, Object context) => Write(message, LogType.Log);
        public static void LogFormat(string format, params object[] args) => Write(string.Format(format, args), LogType.Log);
        public static void LogWarning(object message) => Write(message, LogType.Warning);
        public static void LogWarning(object message, Object context) => Write(message, LogType.Warning);
        public static void LogError(object message) => Write(message, LogType.Error);
        public static void LogError(object message, Object context) => Write(message, LogType.Error);
        public static void LogException(Exception exception) => LogException(exception, null);
        public static void LogException(Exception exception, Object context)
        {
            string condition = exception.GetType().Name + ": " + exception.Message;
            Console.WriteLine("Exception: " + exception);
            Application.Raise(condition, exception.StackTrace ?? "", LogType.Exception);
        }

        static void Write(object message, LogType type)
        {
            string text = message is Object o && (object)o != null && !Object.Alive(o) ? "null" : message?.ToString() ?? "Null";
            Console.WriteLine(type == LogType.Log ? text : type + ": " + text);
            // The stack trace passed to logMessageReceived is always empty here; Unity fills it
            // with the caller's trace as its stack trace settings allow.
            Application.Raise(text, "", type);
        }
    }

    public static class SystemInfo
    {
        /// <summary>
        /// Both values are fixed text here, unlike Unity, which reports the running device and
        /// system.
        /// </summary>
        public static string deviceModel => "StandIn Phone";
        public static string operatingSystem => "Android OS 13 / API-33 (stand-in)";
    }

    public static class Screen
    {
        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;
        internal static void ResetAll() { width = 1920; height = 1080; }
    }

    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> _values = new Dictionary<string, object>();
        public static void SetInt(string key, int value) => _values[key] = value;
        public static void SetFloat(string key, float value) => _values[key] = value;
        public static int GetInt(string key, int defaultValue = 0) => _values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) => _values.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
        public static bool HasKey(string key) => _values.ContainsKey(key);
        public static void DeleteAll() => _values.Clear();
        public static void Save() { }
    }
}
