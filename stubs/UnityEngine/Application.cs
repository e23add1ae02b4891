// Stand-in for UnityEngine.Application (paths from EngineLoop's settings, platform, Quit flag, log events); own code written from the game's calls.
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13,
        LinuxEditor = 16,
        WebGLPlayer = 17
    }

    public enum NetworkReachability
    {
        NotReachable = 0,
        ReachableViaCarrierDataNetwork = 1,
        ReachableViaLocalAreaNetwork = 2
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;
        public static event LogCallback logMessageReceivedThreaded;

        /// <summary>Set by Quit(); the start program reads it and stops.</summary>
        public static bool QuitRequested;

        public static string persistentDataPath
        {
            get
            {
                Directory.CreateDirectory(EngineLoop.PersistentDataPath);
                return EngineLoop.PersistentDataPath;
            }
        }

        public static string temporaryCachePath
        {
            get
            {
                string p = Path.Combine(EngineLoop.PersistentDataPath, "cache");
                Directory.CreateDirectory(p);
                return p;
            }
        }

        public static string dataPath
        {
            get { return EngineLoop.ResourcesPath; }
        }

        public static string streamingAssetsPath
        {
            get { return Path.Combine(EngineLoop.ResourcesPath, "StreamingAssets"); }
        }

        /// <summary>Android: the platform the shipping game runs on (GameManager takes its normal path).</summary>
        public static RuntimePlatform platform
        {
            get { return RuntimePlatform.Android; }
        }

        public static bool isPlaying
        {
            get { return true; }
        }

        public static bool isEditor
        {
            get { return false; }
        }

        public static bool isMobilePlatform
        {
            get { return true; }
        }

        public static int targetFrameRate { get; set; } = -1;

        public static bool runInBackground { get; set; }

        /// <summary>
        /// These are fixed strings, whereas Unity returns the version, identifier and product name
        /// set in the player settings.
        /// </summary>
        public static string version
        {
            get { return "1.0"; }
        }

        public static string identifier
        {
            get { return "com.game.app"; }
        }

        public static string productName
        {
            get { return "Game"; }
        }

        /// <summary>
        /// This always reports a local network, unlike Unity, which reports the device's current
        /// connection.
        /// </summary>
        public static NetworkReachability internetReachability
        {
            get { return NetworkReachability.ReachableViaLocalAreaNetwork; }
        }

        /// <summary>
        /// This only raises QuitRequested for the start program to read, and the exit code of the
        /// overload below is ignored, whereas Unity ends the player.
        /// </summary>
        public static void Quit()
        {
            QuitRequested = true;
        }

        public static void Quit(int exitCode)
        {
            QuitRequested = true;
        }

        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            LogCallback a = logMessageReceived;
            LogCallback b = logMessageReceivedThreaded;
            if (a != null)
            {
                a(condition, stackTrace, type);
            }
            if (b != null)
            {
                b(condition, stackTrace, type);
            }
        }

        internal static void ResetState()
        {
            QuitRequested = false;
            targetFrameRate = -1;
            logMessageReceived = null;
            logMessageReceivedThreaded = null;
        }
    }
}
