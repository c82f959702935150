// Stands in for UnityEngine.Debug: errors to stderr, Log/LogWarning only with UNITY_VERBOSE.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		static readonly bool verbose = !string.IsNullOrEmpty(Environment.GetEnvironmentVariable("UNITY_VERBOSE"));

		static void Write(LogType type, string message, string stack)
		{
			if (verbose || type == LogType.Error || type == LogType.Exception || type == LogType.Assert)
				Console.Error.WriteLine(type + ": " + message + (type == LogType.Exception ? "\n" + stack : ""));
		}

		public static void Log(object message) { Write(LogType.Log, message + "", ""); }
		public static void Log(object message, Object context) { Log(message); }
		public static void LogWarning(object message) { Write(LogType.Warning, message + "", ""); }
		public static void LogWarning(object message, Object context) { LogWarning(message); }
		public static void LogError(object message) { Write(LogType.Error, message + "", Environment.StackTrace); }
		public static void LogError(object message, Object context) { LogError(message); }
		public static void LogException(Exception e) { Write(LogType.Exception, e.GetType().Name + ": " + e.Message, e.StackTrace ?? ""); }
		public static void LogException(Exception e, Object context) { LogException(e); }
	}
}
