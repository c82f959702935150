// Replaces NGUI's UICamera: the current touch, and UICamera.Tap(go) to deliver a touch as NGUI's camera does (OnPress(true), OnPress(false), OnClick by SendMessage).
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public static int currentTouchID = -1;
	static GameObject mPressed;

	static UICamera mFirst;

	void Awake() { if (mFirst == null) mFirst = this; }

	// The UI camera: the camera beside the first UICamera, else the main camera.
	public static Camera mainCamera { get { return mFirst != null ? mFirst.GetComponent<Camera>() : Camera.main; } }

	public static bool IsPressed(GameObject go) { return go != null && mPressed == go; }

	public static void Notify(GameObject go, string funcName, object obj)
	{
		if (go == null || !go.activeInHierarchy) return;
		if (obj == null) go.SendMessage(funcName, SendMessageOptions.DontRequireReceiver);
		else go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
	}

	// A touch on go; false when go is inactive or its button is disabled (its collider would not be hit).
	public static bool Tap(GameObject go)
	{
		if (go == null || !go.activeInHierarchy) return false;
		UIButton button = go.GetComponent<UIButton>();
		if (button != null && !button.clickable) return false;
		currentTouchID = 0;
		mPressed = go;
		Notify(go, "OnPress", true);
		mPressed = null;
		Notify(go, "OnPress", false);
		Notify(go, "OnClick", null);
		currentTouchID = -1;
		return true;
	}
}
