// Stand-in for UnityEngine.SystemInfo (fixed device facts; the device id from EngineLoop's setting); own code written from the game's calls.
namespace UnityEngine
{
    public enum DeviceType
    {
        Unknown = 0,
        Handheld = 1,
        Console = 2,
        Desktop = 3
    }

    /// <summary>
    /// Each property returns a fixed value instead of reading the running device, as Unity does,
    /// and the identifier comes from EngineLoop.DeviceId.
    /// </summary>
    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier
        {
            get { return EngineLoop.DeviceId; }
        }

        public static string deviceModel
        {
            get { return "Stand-in Phone"; }
        }

        public static string deviceName
        {
            get { return "stand-in"; }
        }

        public static DeviceType deviceType
        {
            get { return DeviceType.Handheld; }
        }

        public static string operatingSystem
        {
            get { return "Android OS 10 / API-29"; }
        }

        public static string graphicsDeviceVersion
        {
            get { return "OpenGL ES 3.0"; }
        }

        public static int graphicsMemorySize
        {
            get { return 2048; }
        }

        public static int processorCount
        {
            get { return 8; }
        }

        public static int processorFrequency
        {
            get { return 2000; }
        }

        public static string processorType
        {
            get { return "ARM64 FP ASIMD AES"; }
        }

        public static int systemMemorySize
        {
            get { return 4096; }
        }
    }
}
