/*
 * Shows one user's PvP battle history: Create instantiates the prefab, and SetLog titles it with
 * the user name, adds one LogListItem per entry under the grid and opens it, also when the list is
 * empty.
 */
using System.Collections.Generic;
using UnityEngine;

public class PvPBattleLogPopup : PopupUI
{
	public UILabel title;

	public UIGrid grid;

	public UIScrollView sview;

	public AssetLoadInfo logElementInfo;

	public static void Create(string uname, List<PvP.PvPBattleLog.FishBattleLog> log)
	{
		GameObject original = AssetManager.LoadPrefab("uiprefab", "PvPBattleLogPopup", "Assets/Contents/Prefab/Lobby/PvPBattleLogPopup.prefab");
		GameObject gameObject = NGUITools.AddChild(SingletonMonoBehaviour<PopupManager>.Instance.cachedGameObject, original);
		gameObject.GetComponent<PvPBattleLogPopup>().SetLog(uname, log);
	}

	public void SetLog(string uname, List<PvP.PvPBattleLog.FishBattleLog> logs)
	{
		this.title.text = string.Format(Localization.Get("namerecord"), uname);
		if (logs.Count > 0)
		{
			GameObject original = this.logElementInfo.LoadPrefab();
			for (int i = 0; i < logs.Count; i++)
			{
				GameObject gameObject = NGUITools.AddChild(this.grid.gameObject, original);
				// Result 1 is drawn as a catch; every other value as a failure.
				if (logs[i].battleResult == 1)
				{
					gameObject.GetComponent<LogListItem>().CatchLog(logs[i]);
				}
				else
				{
					gameObject.GetComponent<LogListItem>().FailLog(logs[i]);
				}
				// Each item is named from its list index.
				gameObject.name = GameObjectUtil.GetDecimalStringThree(i);
			}
		}
		this.Open();
	}
}
