// Stands in for UnityEngine.Time: a fixed-step clock (1/30 s a frame) advanced by EngineLoop.
namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime { get; internal set; } = 1f / 30f;
		public static float unscaledDeltaTime { get; internal set; } = 1f / 30f;
		public static float time { get; internal set; }
		public static float unscaledTime { get; internal set; }
		public static float realtimeSinceStartup { get; internal set; }
		public static float timeSinceLevelLoad { get; internal set; }
		public static float fixedTime { get; internal set; }
		public static int frameCount { get; internal set; }
		public static float timeScale { get; set; } = 1f;
		public static float fixedDeltaTime { get; set; } = 1f / 30f;
	}
}
