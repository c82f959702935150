// Replaces NGUI's UICamera: the current touch, and UICamera.Tap(go) to deliver a touch as NGUI's camera does (OnPress(true), OnPress(false), OnClick by SendMessage).
using UnityEngine;

public static class UICamera
{
	public static int currentTouchID = -1;
	static GameObject mPressed;

	// No UI camera is set apart: the main camera.
	public static Camera mainCamera { get { return Camera.main; } }

	public static bool IsPressed(GameObject go) { return go != null && mPressed == go; }

	// A touch on go; false when go is inactive or its button is disabled (its collider would not be hit).
	public static bool Tap(GameObject go)
	{
		if (go == null || !go.activeInHierarchy) return false;
		UIButton button = go.GetComponent<UIButton>();
		if (button != null && !button.clickable) return false;
		currentTouchID = 0;
		mPressed = go;
		go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
		mPressed = null;
		go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
		go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		currentTouchID = -1;
		return true;
	}
}
