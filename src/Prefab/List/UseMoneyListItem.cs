/*
 * Holds one list row's widget references and a button handler with an empty body.
 */
using UnityEngine;

public class UseMoneyListItem : MonoBehaviour {
	public UILabel day;
	public UISprite icon;
	public UILabel amount;
	public UIPlayTween donePlayer;
	public UIButton recvBtn;

	public void OnRecvBtn () {
	}
}
