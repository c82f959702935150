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

	// IStackable members for a component that is stacked as itself (PopupComponent); Stackable<T> has its own.
	public bool isTop { get; set; }

	public void Open()
	{
		cachedGameObject.SetActive(true);
	}

	protected virtual void OnDestroy()
	{
	}
}
