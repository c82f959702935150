// Stands in for UnityEngine.Transform: parent/children hierarchy with local and world placement.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform _parent;
		internal readonly List<Transform> children = new List<Transform>();
		internal Vector3 _lp;
		internal Quaternion _lr = new Quaternion(0f, 0f, 0f, 1f);
		internal Vector3 _ls = new Vector3(1f, 1f, 1f);

		public Transform parent { get { return _parent; } set { SetParent(value); } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }
		/// <summary>
		/// Walks a copy of the child list, so children moved away during a foreach are still
		/// visited; Unity's enumerator reads the live child list by index.
		/// </summary>
		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

		// Hangs the transform under p as it is (building an inert tree: no life cycle).
		internal void Attach(Transform p) { _parent = p; p.children.Add(this); }

		// Keeps the world placement.
		public void SetParent(Transform p)
		{
			if (ReferenceEquals(p, _parent)) return;
			for (Transform t = p; (object)t != null; t = t._parent)
				if (ReferenceEquals(t, this)) { Debug.LogError("SetParent: a transform can't be its own ancestor"); return; }
			Vector3 wp = position, ws = lossyScale;
			Quaternion wr = rotation;
			bool was = go.Live;
			_parent?.children.Remove(this);
			_parent = p;
			p?.children.Add(this);
			position = wp;
			rotation = wr;
			Vector3 ps = (object)p != null ? p.lossyScale : new Vector3(1f, 1f, 1f);
			_ls = new Vector3(Div(ws.x, ps.x), Div(ws.y, ps.y), Div(ws.z, ps.z));
			EngineLoop.LiveChanged(go, was);
		}

		public Vector3 localPosition { get { return _lp; } set { _lp = value; } }
		public Quaternion localRotation { get { return _lr; } set { _lr = value; } }
		public Vector3 localScale { get { return _ls; } set { _ls = value; } }
		public Vector3 localEulerAngles { get { return _lr.eulerAngles; } }
		public Vector3 position
		{
			get { return (object)_parent == null ? _lp : _parent.TransformPoint(_lp); }
			set { _lp = (object)_parent == null ? value : _parent.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { return (object)_parent == null ? _lr : _parent.rotation * _lr; }
			set { _lr = (object)_parent == null ? value : Inv(_parent.rotation) * value; }
		}
		Vector3 lossyScale
		{
			get
			{
				if ((object)_parent == null) return _ls;
				Vector3 p = _parent.lossyScale;
				return new Vector3(p.x * _ls.x, p.y * _ls.y, p.z * _ls.z);
			}
		}

		static Quaternion Inv(Quaternion q) { return new Quaternion(-q.x, -q.y, -q.z, q.w); }
		static float Div(float a, float b) { return b == 0f ? a : a / b; }
		Vector3 ToParent(Vector3 p) { return _lp + _lr * new Vector3(_ls.x * p.x, _ls.y * p.y, _ls.z * p.z); }
		Vector3 FromParent(Vector3 p)
		{
			Vector3 q = Inv(_lr) * (p - _lp);
			return new Vector3(Div(q.x, _ls.x), Div(q.y, _ls.y), Div(q.z, _ls.z));
		}
		public Vector3 TransformPoint(Vector3 p)
		{
			for (Transform t = this; (object)t != null; t = t._parent) p = t.ToParent(p);
			return p;
		}
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			return FromParent((object)_parent == null ? p : _parent.InverseTransformPoint(p));
		}

		public Vector3 forward { get { return rotation * new Vector3(0f, 0f, 1f); } }
		// Turns the transform by angle degrees about the axis through point (world space).
		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}

		public void Translate(Vector3 translation) { position = position + rotation * translation; }
		public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z)); }
		public void LookAt(Transform target) { LookAt(target.position); }
		public void LookAt(Vector3 worldPosition)
		{
			Vector3 d = worldPosition - position;
			if (d.x != 0f || d.y != 0f || d.z != 0f) rotation = Quaternion.LookRotation(d);
		}
	}
}
