/*
 * Shows a message by setting the label, playing the tween forward and playing the negative sound.
 */
using UnityEngine;

public class ToastElement : CachedMonoBehaviour
{
	public UILabel							mentLb;
	public UIPlayTween						player;

	public void Set( string ment )
	{
		mentLb.text = ment;

		player.Play( true );

		PopupManager.Instance.PlayNagative();
	}
}
