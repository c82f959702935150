// Stands in for Unity's rendering types (Renderer, Camera, Material, Mesh, Texture): they hold values and draw nothing.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Renderer : Component
	{
		public int sortingOrder { get; set; }
		public Material[] materials { get; set; } = new Material[0];
		public Material material
		{
			// This returns the stored material itself and makes a blank one only when none is set,
			// while Unity's material getter hands out a per-renderer copy of the shared material
			// on first use.
			get { if (materials.Length == 0 || materials[0] == null) materials = new[] { new Material() }; return materials[0]; }
		}
	}

	public class SkinnedMeshRenderer : Renderer { }

	public class MeshFilter : Component
	{
		public Mesh mesh { get; set; } = new Mesh();
	}

	public class Mesh : Object
	{
		public Vector3[] vertices { get; set; } = new Vector3[0];
		public void RecalculateNormals() { }
	}

	public class Material : Object
	{
		readonly Dictionary<string, object> props = new Dictionary<string, object>();
		internal Material() { }
		public Material(Material source) { name = source.name; props = new Dictionary<string, object>(source.props); }
		public void SetFloat(string name, float value) { props[name] = value; }
		public void SetTexture(string name, Texture value) { props[name] = value; }
	}

	public class Texture : Object { }

	public class Texture2D : Texture { }

	// A camera with a simple projection: unrotated, half a view's height is one unit at its position.
	public class Camera : Behaviour
	{
		public float fieldOfView { get; set; } = 60f;
		public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
		public int cullingMask { get; set; } = -1;

		public static Camera[] allCameras
		{
			get
			{
				var list = new List<Camera>();
				foreach (GameObject g in EngineLoop.objects.ToArray())
					if (g != null && g.activeInHierarchy)
						foreach (Camera c in g.GetComponents<Camera>())
							if (c.enabled) list.Add(c);
				return list.ToArray();
			}
		}

		// Objects carry no tags: the first enabled camera stands for the one tagged MainCamera.
		public static Camera main { get { Camera[] all = allCameras; return all.Length > 0 ? all[0] : null; } }

		float Aspect { get { return Screen.width * rect.width / (Screen.height * rect.height); } }

		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			Vector3 d = p - transform.position;
			return new Vector3(d.x / (2f * Aspect) + 0.5f, d.y / 2f + 0.5f, d.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			return transform.position + new Vector3((v.x - 0.5f) * 2f * Aspect, (v.y - 0.5f) * 2f, v.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 v = WorldToViewportPoint(p);
			return new Vector3((rect.x + v.x * rect.width) * Screen.width, (rect.y + v.y * rect.height) * Screen.height, v.z);
		}
	}
}
