// Stand-in for UnityEngine.Debug and the log side of UnityEngine.Application (the engine is not here): each
// message is printed as one line and passed to Application.logMessageReceived.
using System;

namespace UnityEngine
{
	public enum LogType { Error, Assert, Warning, Log, Exception }

	public static class Debug
	{
		static void Write(LogType type, object message, Object context)
		{
			var text = message == null ? "Null" : message.ToString();
			var prefix = type == LogType.Log ? "" : type == LogType.Warning ? "Warning: " : type + ": ";
			Console.WriteLine(prefix + text + (context ? " [" + context.name + "]" : ""));
			Application.Raise(text, type);
		}

		public static void Log(object message) { Write(LogType.Log, message, null); }
		public static void Log(object message, Object context) { Write(LogType.Log, message, context); }
		public static void LogWarning(object message) { Write(LogType.Warning, message, null); }
		public static void LogWarning(object message, Object context) { Write(LogType.Warning, message, context); }
		public static void LogError(object message) { Write(LogType.Error, message, null); }
		public static void LogError(object message, Object context) { Write(LogType.Error, message, context); }
		public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }
		public static void LogErrorFormat(string format, params object[] args) { LogError(string.Format(format, args)); }
		public static void LogException(Exception exception) { Write(LogType.Exception, exception, null); }
	}

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		public static event LogCallback logMessageReceived;

		/// <summary>
		/// The stack trace is always passed as an empty string here, whereas Unity passes the
		/// message's stack trace.
		/// </summary>
		internal static void Raise(string text, LogType type) { logMessageReceived?.Invoke(text, string.Empty, type); }

		public static bool isEditor { get { return false; } }
		public static bool isPlaying { get { return true; } }
	}
}
