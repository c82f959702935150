// Replaces NGUI's UITexture: holds the texture set on it.
using UnityEngine;

public class UITexture : UIBasicSprite
{
	public Texture mainTexture;
}
