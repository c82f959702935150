// Stands in for UnityEngine.Component, Behaviour and MonoBehaviour (coroutines, Invoke).
using System.Collections;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject go;
		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return (object)go != null ? go.transform : null; } }

		public T GetComponent<T>() { return go.GetComponent<T>(); }
		public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(false); }
		public T GetComponentInChildren<T>(bool includeInactive) { return go.GetComponentInChildren<T>(includeInactive); }
		public T[] GetComponentsInChildren<T>() { return go.GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return go.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInParent<T>()
		{
			// Inactive objects are searched too, where Unity's GetComponentInParent without
			// includeInactive skips them.
			for (Transform t = transform; (object)t != null; t = t._parent)
			{
				T c = t.go.GetComponent<T>();
				if (c != null) return c;
			}
			return default(T);
		}
	}

	public class Behaviour : Component
	{
		internal bool _enabled = true;
		public bool enabled
		{
			get { return _enabled; }
			set
			{
				if (_enabled == value) return;
				_enabled = value;
				if (this is MonoBehaviour mb) EngineLoop.EnabledChanged(mb);
			}
		}
		public bool isActiveAndEnabled { get { return _enabled && (object)go != null && go.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, onEnabled, started;

		public Coroutine StartCoroutine(IEnumerator routine) { return Coroutines.Start(this, routine, null); }
		public Coroutine StartCoroutine(string methodName)
		{
			var m = EngineLoop.Method(GetType(), methodName);
			if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
			object r;
			try { r = m.Invoke(this, m.GetParameters().Length == 1 ? new object[] { null } : null); }
			catch (System.Reflection.TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
			return r is IEnumerator e2 ? Coroutines.Start(this, e2, methodName) : null;
		}
		public void StopCoroutine(IEnumerator routine) { Coroutines.Stop(this, c => c.routine == routine); }
		public void StopCoroutine(Coroutine routine) { Coroutines.Stop(this, c => c == routine); }
		public void StopCoroutine(string methodName) { Coroutines.Stop(this, c => c.method == methodName); }
		public void StopAllCoroutines() { Coroutines.Stop(this, c => true); }

		public void Invoke(string methodName, float time) { EngineLoop.Schedule(time, this, methodName, 0f, null); }
		public void InvokeRepeating(string methodName, float time, float repeatRate) { EngineLoop.Schedule(time, this, methodName, repeatRate, null); }
		public void CancelInvoke() { EngineLoop.Cancel(this, null); }
		public void CancelInvoke(string methodName) { EngineLoop.Cancel(this, methodName); }
	}
}
