/*
 * Ins creates the single instance on first read and keeps it in a static field; Init only hands
 * off to GetUseSysInfo.SaveUseSysInfo.
 */
using Util;

/// <summary>
/// 日志收集的辅助信息: 初始化时把设备信息写到日志目录 (Logs/UseSysInfo.txt), 和错误日志一起上传。
/// </summary>
public class LogsAuxiliary
{
    private static LogsAuxiliary m_ins;

    public static LogsAuxiliary Ins
    {
        get
        {
            if (m_ins == null)
                m_ins = new LogsAuxiliary();
            return m_ins;
        }
    }

    public void Init()
    {
        GetUseSysInfo.SaveUseSysInfo();
    }
}
