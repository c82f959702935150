// Stands in for UnityEngine.Time: a fixed-step clock (1/30 s a frame) advanced by EngineLoop.
namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime { get; internal set; } = 1f / 30f;
		public static float unscaledDeltaTime { get { return EngineLoop.Frame; } }
		public static float time { get; internal set; }
		public static int frameCount { get; internal set; }
		public static float timeScale { get; set; } = 1f;
	}
}
