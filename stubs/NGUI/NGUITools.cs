// Replaces NGUI's NGUITools: AddChild (instantiating under a parent), Destroy, SetActive, SetLayer, FindCameraForLayer, RandomRange; sound and widget refreshes are plain.
using UnityEngine;

public static class NGUITools
{
	public static GameObject AddChild(this GameObject parent, GameObject prefab)
	{
		GameObject go = Object.Instantiate(prefab);
		if (go != null && parent != null)
		{
			Transform t = go.transform;
			t.parent = parent.transform;
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
		}
		return go;
	}

	// Taken out of its parent at once, destroyed at the end of the frame.
	public static void Destroy(Object obj)
	{
		if (obj == null) return;
		GameObject go = obj as GameObject;
		if (go != null) go.transform.parent = null;
		Object.Destroy(obj);
	}

	public static void SetActive(GameObject go, bool state, bool compatibilityMode = true)
	{
		if (go != null) go.SetActive(state);
	}

	public static void SetLayer(GameObject go, int layer)
	{
		go.layer = layer;
		foreach (Transform child in go.transform) SetLayer(child.gameObject, layer);
	}

	public static Camera FindCameraForLayer(int layer)
	{
		foreach (Camera cam in Camera.allCameras)
			if ((cam.cullingMask & (1 << layer)) != 0) return cam;
		return null;
	}

	// Both ends included.
	public static int RandomRange(int min, int max)
	{
		return min == max ? min : Random.Range(min, max + 1);
	}

	public static void PlaySound(AudioClip clip) { }
	public static void MarkParentAsChanged(GameObject go) { }
	public static void UpdateWidgetCollider(GameObject go) { }
}
