// Stand-in for Unity's Application, written from the game's calls: scene loading through the host's
// builders (at the end of the frame, as Unity does), quitting, data folders, the log callback.
using System.IO;
using StandIn;

namespace UnityEngine
{
    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        static LogCallback s_LogCallback;

        public static string loadedLevelName { get { return Engine.LoadedScene; } }

        public static bool isPlaying { get { return true; } }

        public static int targetFrameRate { get; set; }

        public static NetworkReachability internetReachability { get { return Engine.InternetReachability; } }

        public static string persistentDataPath
        {
            get
            {
                Directory.CreateDirectory(Engine.DataPath);
                return Engine.DataPath;
            }
        }

        public static string temporaryCachePath
        {
            get
            {
                string path = Path.Combine(Engine.DataPath, "Cache");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static void LoadLevel(string name) { Engine.RequestScene(name); }

        public static AsyncOperation LoadLevelAsync(string name) { return Engine.RequestScene(name); }

        public static void Quit()
        {
            if (Engine.QuitRequested) return;
            Engine.QuitRequested = true;
            Engine.Broadcast("OnApplicationQuit");
            // Then, as Unity does, every object is disabled and destroyed (OnDisable, OnDestroy).
            foreach (GameObject go in Engine.Roots()) Engine.DestroyNow(go);
        }

        /// <summary>Records the URL: there is no browser here.</summary>
        public static void OpenURL(string url) { Engine.OpenedUrls.Add(url); }

        public static void RegisterLogCallback(LogCallback handler) { s_LogCallback = handler; }

        static bool s_InCallback;

        /// <summary>Hands a log line to the callbacks; a line logged by a callback itself is not handed back to
        /// them, as in Unity.</summary>
        internal static void RaiseLog(string message, string stackTrace, LogType type)
        {
            if (s_InCallback) return;
            s_InCallback = true;
            try
            {
                LogCallback cb = s_LogCallback;
                if (cb != null) cb(message, stackTrace, type);
            }
            finally { s_InCallback = false; }
        }
    }

    public enum NetworkReachability
    {
        NotReachable = 0,
        ReachableViaCarrierDataNetwork = 1,
        ReachableViaLocalAreaNetwork = 2,
    }

    public enum LogType
    {
        Error = 0,
        Assert = 1,
        Warning = 2,
        Log = 3,
        Exception = 4,
    }

    public static class Debug
    {
        public static void Log(object message) { Engine.WriteLog(Text(message), "", LogType.Log); }
        public static void Log(object message, Object context) { Log(message); }
        public static void LogWarning(object message) { Engine.WriteLog(Text(message), "", LogType.Warning); }
        public static void LogWarning(object message, Object context) { LogWarning(message); }
        public static void LogError(object message) { Engine.WriteLog(Text(message), "", LogType.Error); }
        public static void LogError(object message, Object context) { LogError(message); }

        public static void LogException(System.Exception exception)
        {
            Engine.WriteLog(exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "", LogType.Exception);
        }

        static string Text(object message) { return message == null ? "Null" : message.ToString(); }
    }
}
