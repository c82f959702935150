// Stands in for UnityEngine.Debug: errors to stderr, Log/LogWarning only with UNITY_VERBOSE.
using System;

namespace UnityEngine
{
	/// <summary>
	/// Only these four calls exist, without Unity's context-object overloads, LogFormat or Assert.
	/// </summary>
	public static class Debug
	{
		static readonly bool verbose = !string.IsNullOrEmpty(Environment.GetEnvironmentVariable("UNITY_VERBOSE"));

		static void Write(string type, bool always, string message)
		{
			if (verbose || always) Console.Error.WriteLine(type + ": " + message);
		}

		public static void Log(object message) { Write("Log", false, message + ""); }
		public static void LogWarning(object message) { Write("Warning", false, message + ""); }
		public static void LogError(object message) { Write("Error", true, message + ""); }
		public static void LogException(Exception e) { Write("Exception", true, e.GetType().Name + ": " + e.Message + "\n" + (e.StackTrace ?? "")); }
	}
}
