/*
 * Gathers device type, model, unique identifier, graphics version, processor and memory into
 * labelled lines and saves them to UseSysInfo.txt in the log folder, replacing any earlier copy.
 */
using System.Text;
using UnityEngine;
namespace Util
{
    public class GetUseSysInfo
    {
        /// <summary>
        /// 用户号码
        /// </summary>
        public static string UserId
        {
            get
            {
                return SystemInfo.deviceUniqueIdentifier;
            }
        }

        /// <summary>
        /// 手机配件信息
        /// </summary>
        public static void SaveUseSysInfo()
        {
            //获取系统信息
            StringBuilder sb = new StringBuilder();
            sb.Append("设备类型: ");
            sb.Append(SystemInfo.deviceType);
            sb.AppendLine();
            sb.Append("设备型号: ");
            sb.Append(SystemInfo.deviceModel);
            sb.AppendLine();
            sb.Append("设备的唯一标识符: ");
            sb.Append(SystemInfo.deviceUniqueIdentifier);
            sb.AppendLine();
            sb.Append("显卡的类型和版本: ");
            sb.Append(SystemInfo.graphicsDeviceVersion);
            sb.AppendLine();
            sb.Append("处理器的名称: ");
            sb.Append(SystemInfo.processorType);
            sb.AppendLine();
            sb.Append("内存大小: ");
            // Unity reports this value in megabytes.
            sb.Append(SystemInfo.systemMemorySize);
            sb.AppendLine();

            // The name begins with a slash because Save concatenates without a separator and Logs
            // has no trailing one.
            FileIO.Save(PathConfig.Logs, "/UseSysInfo.txt", sb.ToString());
        }
    }
}
