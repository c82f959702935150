/*
 * Looks up gameObject and transform on first access and keeps them. OnDestroy is virtual so
 * subclasses can override it and call base.OnDestroy.
 */
using UnityEngine;

/// MonoBehaviour that keeps its gameObject and transform.
public class CachedMonoBehaviour : MonoBehaviour
{
	GameObject _cachedGameObject;
	Transform _cachedTransform;

	public GameObject cachedGameObject
	{
		get
		{
			if (_cachedGameObject == null) _cachedGameObject = gameObject;
			return _cachedGameObject;
		}
	}

	public Transform cachedTransform
	{
		get
		{
			if (_cachedTransform == null) _cachedTransform = transform;
			return _cachedTransform;
		}
	}

	protected virtual void OnDestroy()
	{
	}
}
