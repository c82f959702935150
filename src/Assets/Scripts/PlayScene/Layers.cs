// Unity layers of the aquarium: 5 UI, 11 the fish models (as CollectDetailPopup), 12 the top bar over them.
public enum Layers
{
	UI = 5,
	MODEL_VIEW = 11,
	TOP_UI = 12,
}
