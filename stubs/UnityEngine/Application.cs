// Stands in for UnityEngine.Application, Screen, SystemInfo, Handheld and their enums; paths and language come from settings.
using System;
using System.IO;

namespace UnityEngine
{
	public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }
	public enum SystemLanguage
	{
		Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese,
		Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian,
		Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish,
		Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown
	}

	public static class Application
	{
		static string data, persistent;

		// UNITY_DATA_PATH, else the first src/Assets found walking up from the current folder, then from the program's folder.
		public static string dataPath
		{
			get
			{
				if (data != null) return data;
				string env = Environment.GetEnvironmentVariable("UNITY_DATA_PATH");
				if (!string.IsNullOrEmpty(env)) return data = env;
				foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
					for (var d = new DirectoryInfo(start); d != null; d = d.Parent)
						if (Directory.Exists(Path.Combine(d.FullName, "src", "Assets")))
							return data = Path.Combine(d.FullName, "src", "Assets");
				return data = Path.Combine(Directory.GetCurrentDirectory(), "Assets");
			}
		}

		public static string persistentDataPath
		{
			get
			{
				if (persistent != null) return persistent;
				string p = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
				if (string.IsNullOrEmpty(p)) p = Path.Combine(Path.GetTempPath(), "unity-persistent");
				Directory.CreateDirectory(p);
				return persistent = p;
			}
		}

		public static bool genuine { get { return true; } }
		/// <summary>
		/// This always reports a local-network connection, where Unity reports the device's real
		/// state, NotReachable when offline.
		/// </summary>
		public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }
		public static int targetFrameRate { get; set; } = -1;
		public static bool runInBackground { get; set; }

		// English unless UNITY_LANGUAGE names another SystemLanguage.
		public static SystemLanguage systemLanguage
		{
			get
			{
				SystemLanguage l;
				return Enum.TryParse(Environment.GetEnvironmentVariable("UNITY_LANGUAGE"), true, out l) ? l : SystemLanguage.English;
			}
		}

		/// <summary>
		/// This only logs the address, where Unity opens it with the system's browser or handler.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("Application.OpenURL: " + url); }

		// Quit asks the host (the start) to stop; it reads isQuitting.
		public static bool isQuitting { get; private set; }
		public static void Quit() { isQuitting = true; }
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public static class Screen
	{
		/// <summary>
		/// This is a fixed portrait size, where Unity reports the current screen or window size.
		/// </summary>
		public static int width { get { return 720; } }
		public static int height { get { return 1280; } }
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
	}

	public static class SystemInfo
	{
		public static string deviceModel { get { return "Headless"; } }
		public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
		public static string graphicsDeviceVersion { get { return "Null Device"; } }
	}

	public static class Handheld
	{
		public static void Vibrate() { }
	}
}
