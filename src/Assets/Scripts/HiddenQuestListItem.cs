/*
 * Shows one hidden-quest entry in either its cleared or uncleared form. The form depends on
 * questInfo.hiddenQuestState, where 2 means cleared: that state shows the cleared description and
 * the clear mark and hides the shortcut. SetDisable and SetEnable switch the row into its other
 * displays. The shortcut button leads to map selection in the lobby and closes the quest UI in
 * battle.
 */
using UnityEngine;

public class HiddenQuestListItem : MonoBehaviour
{
	public WidgetColor[] enablers;

	public UILabel text;

	public GameObject shortcutbtn;

	public GameObject complete;

	public int idx;

	public GameObject clear;

	public UIPlayTween playClear;

	public void Init()
	{
		for (int i = 0; i < this.enablers.Length; i++)
		{
			this.enablers[i].SetEnable(Singleton<Quest>.Instance.questInfo.hiddenQuestState != 2);
		}
		// In state 2 the enabler widgets above received false. In every other state they receive
		// true.
		if (Singleton<Quest>.Instance.questInfo.hiddenQuestState == 2)
		{
			this.text.text = Singleton<Quest>.Instance.HiddenDesc(this.idx, true);
			this.shortcutbtn.SetActive(false);
			this.clear.SetActive(true);
		}
		else
		{
			this.text.text = Singleton<Quest>.Instance.HiddenDesc(this.idx, false);
			this.shortcutbtn.SetActive(true);
			this.clear.SetActive(false);
		}
		// Init always hides the complete marker, whatever the quest state.
		this.complete.SetActive(false);
	}

	public void SetDisable()
	{
		// Every enabler gets true here, regardless of quest state. The row then shows the
		// uncleared description with the shortcut and complete marker visible.
		for (int i = 0; i < this.enablers.Length; i++)
		{
			this.enablers[i].SetEnable(true);
		}
		this.text.text = Singleton<Quest>.Instance.HiddenDesc(this.idx, false);
		this.shortcutbtn.SetActive(true);
		this.complete.SetActive(true);
		this.clear.SetActive(false);
	}

	public void SetEnable()
	{
		for (int i = 0; i < this.enablers.Length; i++)
		{
			this.enablers[i].SetEnable(Singleton<Quest>.Instance.questInfo.hiddenQuestState != 2);
		}
		// Shows the cleared description and plays the clear tween forward. The shortcut and
		// complete objects are left as they were.
		this.text.text = Singleton<Quest>.Instance.HiddenDesc(this.idx, true);
		this.clear.SetActive(true);
		this.playClear.Play(true);
	}

	public void OnShortcutBtn()
	{
		if (SingletonMonoBehaviour<UIManager>.Instance.onLobby)
		{
			// The map page is the license number minus one, so license 1 opens page 0.
			MapSelectUI.openPage = (byte)(Singleton<UserData>.Instance.LicenseID - 1);
			MainMenuUI.nextPage = MainMenuUI.Page.SINGLE;
			MainMenuUI.directUI = MainMenuUI.Tab.MAP_SELECT;
			UIManager.PopStackableTo(StackableUI.mainUI, null);
		}
		else if (SingletonMonoBehaviour<UIManager>.Instance.onBattle)
		{
			// In battle the button only goes back. Outside both the lobby and battle it does
			// nothing.
			QuestUI.Instance.Back();
		}
	}
}
