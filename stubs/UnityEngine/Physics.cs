// Stands in for Unity's physics types: they hold values and simulate nothing.
namespace UnityEngine
{
	public struct Bounds
	{
		public Vector3 center;
	}

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }
		/// <summary>
		/// The centre here is just the transform's position and has no extents, while Unity gives
		/// the world-space box around the collider's shape.
		/// </summary>
		public Bounds bounds { get { return new Bounds { center = transform.position }; } }
	}

	public class BoxCollider : Collider
	{
		public Vector3 size { get; } = Vector3.one;
	}

	public class Rigidbody : Component
	{
		public bool useGravity { get; set; } = true;
		public void AddForce(Vector3 force) { }
	}

	public class SpringJoint : Component
	{
		public Rigidbody connectedBody { get; set; }
	}

	public static class Physics
	{
		public static Vector3 gravity { get; } = new Vector3(0, -9.81f, 0);
	}
}
