using UnityEngine;

namespace Util
{
    /// <summary>
    /// Both paths sit under temporaryCachePath, which the operating system may clear. Logs has no
    /// trailing separator.
    /// </summary>
    public class PathConfig
    {
        /// <summary>
        /// 日志下载地址
        /// </summary>
        public static string Logs = Application.temporaryCachePath + "/Logs";

        /// <summary>
        /// 储存  下载地址
        /// </summary>
        public static string SaveData = Application.temporaryCachePath;
    }
}
