// Stand-in for UnityEngine.Debug (log lines to writers, warnings and errors to standard error, Application log events); own code written from the game's calls.
using System;
using System.IO;

namespace UnityEngine
{
    public enum LogType
    {
        Error = 0,
        Assert = 1,
        Warning = 2,
        Log = 3,
        Exception = 4
    }

    public class UnityException : Exception
    {
        public UnityException()
        {
        }

        public UnityException(string message) : base(message)
        {
        }
    }

    public static class Debug
    {
        /// <summary>Where plain Log lines go (none by default, so tests and the start program stay quiet).</summary>
        public static TextWriter LogWriter = TextWriter.Null;

        /// <summary>Where warnings, errors and exceptions go.</summary>
        public static TextWriter ErrorWriter = Console.Error;

        /// <summary>
        /// Always false in this stub, unlike Unity, where it is true in the Editor and in
        /// development builds.
        /// </summary>
        public static bool isDebugBuild
        {
            get { return false; }
        }

        private static void Write(LogType type, string text, string stack)
        {
            TextWriter w = type == LogType.Log ? LogWriter : ErrorWriter;
            string prefix = type == LogType.Log ? "" : "[" + type + "] ";
            lock (typeof(Debug))
            {
                try
                {
                    w.WriteLine(prefix + text);
                }
                catch (ObjectDisposedException)
                {
                }
            }
            Application.RaiseLog(text, stack ?? "", type);
        }

        private static string Str(object message)
        {
            return message == null ? "Null" : message.ToString();
        }

        public static void Log(object message)
        {
            Write(LogType.Log, Str(message), null);
        }

        /// <summary>
        /// The context is ignored here, unlike Unity, which uses it to highlight the object in the
        /// Editor console.
        /// </summary>
        public static void Log(object message, Object context)
        {
            Log(message);
        }

        public static void LogFormat(string format, params object[] args)
        {
            Log(string.Format(format, args));
        }

        public static void LogWarning(object message)
        {
            Write(LogType.Warning, Str(message), null);
        }

        public static void LogWarning(object message, Object context)
        {
            LogWarning(message);
        }

        public static void LogWarningFormat(string format, params object[] args)
        {
            LogWarning(string.Format(format, args));
        }

        public static void LogError(object message)
        {
            Write(LogType.Error, Str(message), null);
        }

        public static void LogError(object message, Object context)
        {
            LogError(message);
        }

        public static void LogErrorFormat(string format, params object[] args)
        {
            LogError(string.Format(format, args));
        }

        public static void LogException(Exception exception)
        {
            if (exception == null)
            {
                Write(LogType.Exception, "Null", null);
                return;
            }
            lock (typeof(Debug))
            {
                try
                {
                    ErrorWriter.WriteLine("[Exception] " + exception);
                }
                catch (ObjectDisposedException)
                {
                }
            }
            Application.RaiseLog(exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "", LogType.Exception);
        }

        public static void LogException(Exception exception, Object context)
        {
            LogException(exception);
        }

        public static void Assert(bool condition)
        {
            if (!condition)
            {
                Write(LogType.Assert, "Assertion failed", null);
            }
        }

        public static void Assert(bool condition, object message)
        {
            if (!condition)
            {
                Write(LogType.Assert, Str(message), null);
            }
        }

        /// <summary>
        /// This and the other DrawLine and DrawRay overloads do nothing in this stub, unlike Unity,
        /// which draws the line in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end)
        {
        }

        public static void DrawLine(Vector3 start, Vector3 end, Color color)
        {
        }

        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration)
        {
        }

        public static void DrawRay(Vector3 start, Vector3 dir)
        {
        }

        public static void DrawRay(Vector3 start, Vector3 dir, Color color)
        {
        }

        /// <summary>
        /// Does nothing here, unlike Unity, where it pauses the Editor.
        /// </summary>
        public static void Break()
        {
        }
    }
}
