// Stands in for Unity's physics types: they hold values and simulate nothing.
namespace UnityEngine
{
	public struct Bounds
	{
		public Vector3 center, size;
		public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }
	}

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;
		public override Bounds bounds { get { return new Bounds(transform.TransformPoint(center), size); } }
	}

	public class Rigidbody : Component
	{
		public bool useGravity { get; set; } = true;
		public Vector3 velocity { get; set; }
		public void AddForce(Vector3 force) { }
	}

	public class SpringJoint : Component
	{
		public Rigidbody connectedBody { get; set; }
	}

	public static class Physics
	{
		public static Vector3 gravity { get; set; } = new Vector3(0, -9.81f, 0);
	}
}
