// Stand-in for Unity's Debug: log lines to standard output (warnings and errors prefixed); drawing does nothing.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        /// <summary>Runner API: every logged line also goes here (e.g. for tests), after being printed.</summary>
        public static event Action<LogType, string> Logged;

        internal static void Reset()
        {
            Logged = null;
        }

        private static void Write(LogType type, string text)
        {
            string prefix = type == LogType.Warning ? "Warning: "
                : type == LogType.Error || type == LogType.Assert ? "Error: "
                : type == LogType.Exception ? "Exception: "
                : "";
            string line = prefix + text;
            Console.Out.WriteLine(line);
            Console.Out.Flush();
            Logged?.Invoke(type, text);
        }

        private static string Text(object message)
        {
            return message == null ? "Null" : message.ToString();
        }

        public static void Log(object message)
        {
            Write(LogType.Log, Text(message));
        }

        /// <summary>
        /// This stub ignores the context argument. Unity links the console entry to that object.
        /// </summary>
        public static void Log(object message, Object context)
        {
            Write(LogType.Log, Text(message));
        }

        public static void LogFormat(string format, params object[] args)
        {
            Write(LogType.Log, string.Format(format, args));
        }

        public static void LogFormat(Object context, string format, params object[] args)
        {
            Write(LogType.Log, string.Format(format, args));
        }

        public static void LogWarning(object message)
        {
            Write(LogType.Warning, Text(message));
        }

        public static void LogWarning(object message, Object context)
        {
            Write(LogType.Warning, Text(message));
        }

        public static void LogError(object message)
        {
            Write(LogType.Error, Text(message));
        }

        public static void LogError(object message, Object context)
        {
            Write(LogType.Error, Text(message));
        }

        public static void LogErrorFormat(string format, params object[] args)
        {
            Write(LogType.Error, string.Format(format, args));
        }

        public static void LogErrorFormat(Object context, string format, params object[] args)
        {
            Write(LogType.Error, string.Format(format, args));
        }

        /// <summary>One line: the exception's type and message, and the method it came from.</summary>
        public static void LogException(Exception exception)
        {
            LogException(exception, null);
        }

        public static void LogException(Exception exception, Object context)
        {
            string where = exception.TargetSite == null ? ""
                : " (at " + exception.TargetSite.DeclaringType?.Name + "." + exception.TargetSite.Name + ")";
            // This stub writes no stack trace. Unity logs the exception's stack trace with it.
            Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message + where);
        }

        public static void Assert(bool condition)
        {
            if (!condition)
            {
                Write(LogType.Assert, "Assertion failed");
            }
        }

        public static void Assert(bool condition, object message)
        {
            if (!condition)
            {
                Write(LogType.Assert, Text(message));
            }
        }

        /// <summary>
        /// The draw calls do nothing in this stub. Unity draws the line in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end)
        {
        }

        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration = 0f, bool depthTest = true)
        {
        }

        public static void DrawRay(Vector3 start, Vector3 dir)
        {
        }

        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration = 0f, bool depthTest = true)
        {
        }
    }

    public enum LogType
    {
        Error,
        Assert,
        Warning,
        Log,
        Exception
    }
}
