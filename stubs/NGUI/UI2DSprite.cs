// Replaces NGUI's UI2DSprite: a Unity sprite drawn as a widget; holds what is set on it.
public class UI2DSprite : UIBasicSprite
{
}
