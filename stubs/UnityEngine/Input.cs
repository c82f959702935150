// Stands in for UnityEngine.Input, KeyCode and Gyroscope: no device, nothing pressed.
namespace UnityEngine
{
	public enum KeyCode { Escape = 27 }

	public class Gyroscope
	{
		public bool enabled { get; set; }
		public Vector3 rotationRate { get { return Vector3.zero; } }
	}

	public static class Input
	{
		static readonly Gyroscope gyroscope = new Gyroscope();
		public static Gyroscope gyro { get { return gyroscope; } }
		// The touch's position, which the host moves (the start's hold command).
		public static Vector3 mousePosition { get; set; }
		/// <summary>
		/// Always false here, unlike Unity, which gives true in the frame the key is pressed.
		/// </summary>
		public static bool GetKeyDown(KeyCode key) { return false; }
	}
}
