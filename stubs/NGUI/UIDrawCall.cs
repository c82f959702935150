// Replaces NGUI's UIDrawCall: nothing is drawn, so there are no inactive draw calls to release.
public static class UIDrawCall
{
	public static void ReleaseInactive() { }
}
