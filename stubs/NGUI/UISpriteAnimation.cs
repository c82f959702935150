// Replaces NGUI's UISpriteAnimation: Play runs it; the atlas holds no frames, so no sprite name changes.
using UnityEngine;

public class UISpriteAnimation : MonoBehaviour
{
	public void Play() { enabled = true; }
}
