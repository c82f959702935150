/*
 * Runs the guild management screen, which has five tabs. Each tab has a toggle, a localization key
 * and a cursor position. Init opens the screen on a chosen tab, and toggle callbacks switch tabs
 * after that. SetTab redraws the subtitle and cursor from currentTab. OnTop refreshes the shared
 * guild info whenever the screen returns to the top of the UI stack.
 */
using UnityEngine;

public class GuildManagerUI : StackableUI 
{
	public enum Tab : int{
		CONFIG = 0,
		GUILDMAIL ,
		MEMBER,
		INVITE,
		CONFIRM
	}
	
	/// <summary>
	/// Indexed by the Tab value, so its order must match both the enum and the toggles array.
	/// </summary>
	private static string[] tabname = new string[] {"baseconfig","guildmailbox","guildmemberconfig","invite","guildpartconfirm"};
	public UIToggle[] toggles;
	public UILabel subTitle;
	public Transform cursor;
	
	public GuildConfirm confirm;
	public GuildMemberConfig memberconfig;
	public GuildConfig config;
	
	private static GuildManagerUI instance;
	public static GuildManagerUI Instance
	{
		get
		{
			return instance;
		}
	}
	
	private Tab currentTab;
	
	void Awake()
	{
		instance = this;
	}
	
	protected override void OnDestroy ()
	{
		base.OnDestroy ();
		instance = null;
	}
	
	public override void OnTop ()
	{
		base.OnTop ();
		SingletonMonoBehaviour<TopUserInfo>.Instance.SetGuildInfo();
		
		if(currentTab == Tab.CONFIG)
		{
			config.ResetEmblem();
		}
	}
	
	public void Init(string json, Tab opentab)
	{
		currentTab = opentab;
		
		// Marks the chosen toggle as on before the screen opens, so NGUI starts it checked.
		toggles[(int)currentTab].startsActive = true;
		
		SetTab();
		Open();
	}
	
	private void SetTab()
	{
		subTitle.text = Localization.Get(tabname[(int)currentTab]);
		// Reparenting the cursor and zeroing its local position puts it on the active toggle. The
		// parent is then flagged as changed so NGUI redraws it.
		cursor.parent = toggles[(int)currentTab].transform;
		cursor.localPosition = Vector3.zero;
		NGUITools.MarkParentAsChanged(toggles[(int)currentTab].gameObject);
	}
	
	public void OnUnregistBtn()
	{
		GuildMemberOutPopup.Create(true);
	}
	
	public void OnGuildMailSendBtn()
	{
	}
	
	public void OnChangeToggle()
	{
		// NGUI calls this for every toggle whose state changes, so only the toggle being switched
		// on picks the tab. A name not in the switch keeps the previous tab but still redraws.
		if(UIToggle.current.value)
		{
			switch(UIToggle.current.name)
			{
			case "config" :
				currentTab = Tab.CONFIG;break;
			
			case "guildmail" :
				currentTab = Tab.GUILDMAIL;break;
			case "member" :
				currentTab = Tab.MEMBER;break;
			case "invite" :
				currentTab = Tab.INVITE;break;
			case "confirm" :
				currentTab = Tab.CONFIRM;break;
			}
			SetTab();
		}
	}
}
