// Stands in for UnityEngine.Events.UnityEvent and UnityEngine.Profiling.Profiler.
using System;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	[Serializable]
	public class UnityEvent
	{
		UnityAction calls;
		public void AddListener(UnityAction call) { calls += call; }
		public void Invoke() { if (calls != null) calls(); }
	}
}

namespace UnityEngine.Profiling
{
	public static class Profiler
	{
		/// <summary>
		/// Always 0 here, unlike Unity's reported size.
		/// </summary>
		public static long GetRuntimeMemorySizeLong(Object o) { return 0; }
	}
}
