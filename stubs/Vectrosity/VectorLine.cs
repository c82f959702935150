// Replaces Vectrosity's VectorLine and LineType (line drawing plugin): holds the line's points (splines computed), draws nothing.
using UnityEngine;

public enum LineType
{
	Continuous,
}

public class VectorLine
{
	readonly Vector3[] points;

	public int layer;
	public GameObject vectorObject;

	// Colour, material, width and type only draw.
	public VectorLine(string name, Vector3[] points, Color color, Material material, float width, LineType lineType)
	{
		this.points = points;
		vectorObject = new GameObject(name);
	}

	public static void Destroy(ref VectorLine line)
	{
		if (line == null)
			return;
		Object.Destroy(line.vectorObject);
		line = null;
	}

	public void SetWidths(float[] widths)
	{
	}

	// Fills the line's points with a Catmull-Rom spline through the given points.
	public void MakeSpline(Vector3[] splinePoints, bool loop = false)
	{
		int n = splinePoints.Length;
		int last = points.Length - 1;
		for (int k = 0; k <= last; k++)
		{
			float u = last == 0 ? 0f : (float)k * (n - 1) / last;
			int i = Mathf.Min((int)u, n - 2);
			float t = u - i;
			Vector3 p0 = splinePoints[Mathf.Max(i - 1, 0)], p1 = splinePoints[i], p2 = splinePoints[i + 1], p3 = splinePoints[Mathf.Min(i + 2, n - 1)];
			points[k] = 0.5f * (2f * p1 + (p2 - p0) * t + (2f * p0 - 5f * p1 + 4f * p2 - p3) * (t * t) + (3f * p1 - p0 - 3f * p2 + p3) * (t * t * t));
		}
	}

	// The point at the fraction t (0..1) of the line's length.
	public Vector3 GetPoint3D01(float t)
	{
		float total = 0f;
		for (int i = 1; i < points.Length; i++)
			total += Vector3.Distance(points[i - 1], points[i]);
		float left = Mathf.Clamp01(t) * total;
		for (int i = 1; i < points.Length; i++)
		{
			float d = Vector3.Distance(points[i - 1], points[i]);
			if (left <= d && d > 0f)
				return Vector3.Lerp(points[i - 1], points[i], left / d);
			left -= d;
		}
		return points[points.Length - 1];
	}

	public void Draw3D()
	{
	}

	public void AddNormals()
	{
	}
}
