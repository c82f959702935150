// Replaces NGUI's UISprite: a sprite name in an atlas, held as set.
public class UISprite : UIBasicSprite
{
	public UIAtlas atlas;
	public string spriteName;
}
