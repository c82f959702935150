/*
 * Lets the player step through emblemCount guild emblems. It shows one emblem at a time under
 * emblemSpot. OK writes the choice to the guild-making and guild-setting screens.
 */
using UnityEngine;

/// 길드 엠블렘 선택 팝업 (길드 생성, 길드 설정)
public class EmblemPopup : DisappearPopupUI
{
	public GameObject emblemSpot;
	public int emblemCount = 10;

	private byte current;

	public static void Create(byte id)
	{
		GameObject prefab = AssetManager.LoadPrefab("uiprefab", "EmblemPopup", "Assets/Contents/Prefab/Lobby/EmblemPopup.prefab");
		NGUITools.AddChild(SingletonMonoBehaviour<PopupManager>.Instance.cachedGameObject, prefab).GetComponent<EmblemPopup>().Init(id);
	}

	void Init(byte id)
	{
		current = id;
		ShowEmblem();
		Open();
	}

	void ShowEmblem()
	{
		GameObjectUtil.ClearChild(emblemSpot.transform);
		NGUITools.AddChild(emblemSpot, Guild.EmblemPrefab(current));
	}

	public void OnLeftBtn()
	{
		// Adding emblemCount - 1 instead of subtracting 1 keeps the value non-negative. With 10
		// emblems, 0 becomes (0 + 9) % 10 = 9.
		current = (byte)((current + emblemCount - 1) % emblemCount);
		ShowEmblem();
	}

	public void OnRightBtn()
	{
		// With 10 emblems, 9 becomes (9 + 1) % 10 = 0.
		current = (byte)((current + 1) % emblemCount);
		ShowEmblem();
	}

	/// 선택: 길드 생성 화면, 길드 설정 화면이 OnTop 에서 다시 그린다
	public void OnOkBtn()
	{
		GuildMakeUI.emblemNumber = current;
		// The setting screen is updated only when it exists.
		if (GuildManagerUI.Instance != null)
			GuildManagerUI.Instance.config.changedEmblemId = current;
		Back();
	}
}
