/*
 * Routes Unity log messages and unhandled AppDomain exceptions into one formatted entry. On a
 * Unity error or an unhandled exception, it writes that entry to a time-named text file and can
 * also ask CaptureScreenshot for a screen image. Initialize must run first, on the main thread: it
 * stores the flags and thread id, seeds the last-message fields and attaches the handlers. Both
 * handlers share the static last-message fields, tempLog, tineName and the builder under syncRoot,
 * and both hand off to Build, which reads the tempLog and tineName they set just before.
 */
using System;
using System.Text;
using System.Threading;
using UnityEngine;
namespace Util
{
    /// <summary>
    /// 01：查看Debug.Log()打印Log日志。 
    /// 02:查看Debug.LogError()打印错误日志。 
    /// 03:查看代码抛出异常。 
    /// 04:赠送错误截图时候，同时获取错误日志。 
    /// Logs：保存Log日志。 
    /// Screenshots：保存错误截图。 
    /// Screenshots_Scripts：汇总错误截图 用于打包上传
    /// </summary>
    public class CollectLogs
    {
        private static string lastLogString;
        private static string lastLogStackTrace;
        private static LogType lastLogType;

        private static bool bIsCollcetLog;
        private static bool bIsShowStackTrace;
        private static bool bIsCaptureScreenshot;
        private static bool bIsFile;
        /// <summary>
        /// 收集日志字符串
        /// </summary>
        static StringBuilder Sb = new StringBuilder();
        /// <summary>
        /// Shared lock for both handlers, since the threaded log callback and the
        /// unhandled-exception event can run off the main thread.
        /// </summary>
        static readonly object syncRoot = new object();
        static int mainThreadId;
        static string tempLog;
        static string tineName;
        /// <summary>
        /// 日志地址
        /// </summary>
        static string CollectLogsPata = PathConfig.Logs;

        public static void Initialize(bool _bIsCollcetLog, bool _bIsShowStackTrace = true, bool _bIsCaptureScreenshot = true, bool _bIsFile = true)
        {
            bIsCollcetLog = _bIsCollcetLog;
            bIsShowStackTrace = _bIsShowStackTrace;
            bIsCaptureScreenshot = _bIsCaptureScreenshot;
            bIsFile = _bIsFile;
            // Build takes a screenshot only when the current thread matches this id, so Initialize
            // is expected on the main thread for that test to pick out the main thread.
            mainThreadId = Thread.CurrentThread.ManagedThreadId;
            lastLogString = string.Empty;
            lastLogStackTrace = string.Empty;

            // A message logged on the main thread reaches both subscribed events; the repeat check
            // in HandleMessage drops the second delivery.
            Application.logMessageReceived += HandleMessage;
            Application.logMessageReceivedThreaded += HandleMessage;
            FileIO.IsSavePath(CollectLogsPata + "/");

            // 收集未捕获的异常
            AppDomain.CurrentDomain.UnhandledException += OnUncaughtExceptionHandler;

        }

        private static void OnUncaughtExceptionHandler(object sender, System.UnhandledExceptionEventArgs args)
        {
            var exception = (System.Exception)args.ExceptionObject;
            lock (syncRoot)
            {
                tempLog = string.Format(" C# Error  \n Caught :{0}\n Runtime terminating: {1} \n {2}", exception.Message, args.IsTerminating, args.ToString());
                debug.log(tempLog);
                tineName = TimesUtil.GetCurTime();
                Build();
            }
        }

        static void HandleMessage(string logString, string logStackTrace, LogType logType)
        {
            // With collection off, Unity messages are ignored, though the unhandled-exception
            // handler still writes files.
            if (!bIsCollcetLog) return;
            if (string.IsNullOrEmpty(logString) && string.IsNullOrEmpty(logStackTrace)) return;
            lock (syncRoot)
            {
                // A message equal to the previous one in text, stack and type is dropped, which
                // also removes the doubled delivery from the two subscribed events.
                if (lastLogString.Equals(logString) && lastLogStackTrace.Equals(logStackTrace) && lastLogType == logType) return;
                lastLogString = logString;
                lastLogStackTrace = logStackTrace;
                lastLogType = logType;
                // Cleared only after the full stack was stored, so the repeat check still compares
                // complete traces.
                if (!bIsShowStackTrace) logStackTrace = string.Empty;      //是否显示堆栈调用
                tineName = TimesUtil.GetCurTime();
                switch (logType)
                {
                    case LogType.Assert:
                        tempLog = string.Format(" Assert: {0}\nstack trace: {1}{2}\n", lastLogString, logStackTrace, tineName);
                        break;
                    case LogType.Error:
                        tempLog = string.Format(" Error: {0}\nstack trace: {1}{2}\n", lastLogString, logStackTrace, tineName);
                        break;
                    case LogType.Exception:
                        tempLog = string.Format(" Exception: {0}\nstack trace: {1}{2}\n", lastLogString, logStackTrace, tineName);
                        break;
                    default:
                        tempLog = string.Format(" Default: {0}\nstack trace: {1}{2}\n", lastLogString, logStackTrace, tineName);
                        break;
                }
                // Only LogType.Error is written out; Assert, Exception and other entries are
                // formatted into tempLog but replaced by the next message.
                if (logType == LogType.Error)
                {
                    Build();
                }
            }
        }

        /// <summary>
        /// 构建日志
        /// </summary>
        static void Build()
        {
            // Reset each time, so a file and GetAllLogs hold just the current entry, not a
            // history.
            Sb.Length = 0;
            Sb.Append(tempLog);
            // The screenshot needs Unity calls on the main thread and a prior
            // CaptureScreenshot.Init to set ins.
            if (bIsCaptureScreenshot && Thread.CurrentThread.ManagedThreadId == mainThreadId) CaptureScreenshot.ins.CaptureScreenshots(string.Empty);
            if (bIsFile)
            {
                string name = string.Format("{0}.txt", tineName);
                // For a time string T the file is Logs/T/T.txt; an empty-name screenshot also
                // takes the current time as its folder name, so both land together when the time
                // strings agree.
                string Pata = string.Format("{0}/{1}/", CollectLogsPata, tineName);
                FileIO.Save(Pata, name, GetAllLogs());
            }
        }

        /// <summary>
        /// 获取日志
        /// </summary>
        /// <returns></returns>
        public static string GetAllLogs()
        {
            // Build already holds syncRoot when it calls this; C# locks are reentrant, so the
            // nested lock does not block.
            lock (syncRoot)
            {
                return Sb.ToString();
            }
        }
    }
}
