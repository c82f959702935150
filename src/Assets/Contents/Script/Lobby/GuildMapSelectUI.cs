/*
 * Shows the guild fishing-area picker. Init colours three counter sprites from the guild's spot
 * count and opens the screen. Picking an area sends an enter request. On success, the reply
 * updates the spot and casting counts and the entry effect plays on one counter. OnEnterEffectEnd
 * then switches to guild mode and loads the battle scene. The static Instance points at the live
 * screen between Awake and OnDestroy.
 */
using UnityEngine;
using System.Collections.Generic;

public class GuildMapSelectUI : StackableUI 
{
	public GuildAreaWrapContent areas;
	
	public UISprite[] guildFisheryCounter;
	public UILabel guildname;
	public Transform entereffect;
	public UIPlayTween enterPlayer;
	public Color oncolor;
	
	private static GuildMapSelectUI instance;
	public static GuildMapSelectUI Instance
	{
		get
		{
			return instance;
		}
	}
	
	private void Awake()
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
	}
	
	public void Init(int page = 0)
	{
		// Sets the stage manager's guild-map flag before the screen opens.
		Singleton<StageManager>.Instance.inGuildMapSelect = true;
		
		areas.initArea = page;
		guildname.text = Singleton<UserData>.Instance.GuildName;
		
		var count = Singleton<Guild>.Instance.myGuildInfo.guildSpotCount;
		
		// Lights one sprite per spot. With a count of 2, sprites 0 and 1 get oncolor and sprite 2
		// turns black.
		for(var i = 0; i<3; i++)
		{
			guildFisheryCounter[i].color = (i>=count)? Color.black : oncolor;
		}

		Open();
	}
	
	public void PlayEnterEffect(uint subid)
	{
		// With no spots left, a warning toast is shown and no request is sent.
		if(Singleton<Guild>.Instance.myGuildInfo.guildSpotCount == 0)
		{
			SingletonMonoBehaviour<ToastManager>.Instance.SetToast(Localization.Get("guildfisherywarn2"));
			return;
		}
		
		// The stage number is set before the request, so it changes even if the server refuses
		// entry.
		Singleton<StageManager>.Instance.currentStageNumber = subid;
		
		Dictionary<string, object> param = new Dictionary<string, object>
		{
			{"areaID",(uint)subid}
		};
		SingletonMonoBehaviour<NetworkManager>.Instance.SendWithDictionary(GameManager.GameIP, 9200,9222,		
			OnEnterGuildFishery, param, true, true, PopupType.YES_NO);
	}
	
	public void OnEnterEffectEnd()
	{
		GameManager.gameMode = GameMode.GUILD;
		
		SingletonMonoBehaviour<AdbrixManager>.Instance.Retention("guild", "guildFishing");
		SingletonMonoBehaviour<UIManager>.Instance.LoadScene(UIManager.SceneState.LOBBY_TO_BATTLE,true);
	}
	
	private void OnEnterGuildFishery(string json, int ret)
	{
		if(ret == 1)
		{
			var dic = MUtil.GetDictionaryByJson(json);
			
			Singleton<Guild>.Instance.myGuildInfo.guildSpotCount = MUtil.SafeGetValue<byte>(dic, "guildSpotCount");
			Singleton<StageManager>.Instance.guildCastingCount = MUtil.SafeGetValue<byte>(dic, "guildSpotCastingCount");
			
			// The effect attaches to the counter at index guildSpotCount-1 from the reply, and
			// that counter is then painted black. For example, a reply of 2 picks sprite 1.
			entereffect.parent = guildFisheryCounter[Singleton<Guild>.Instance.myGuildInfo.guildSpotCount-1].cachedTransform;
			entereffect.localPosition = Vector3.zero;
			
			NGUITools.MarkParentAsChanged(entereffect.parent.gameObject);
			
			guildFisheryCounter[Singleton<Guild>.Instance.myGuildInfo.guildSpotCount-1].color = Color.black;
			enterPlayer.Play(true);
		} else if (ret == 2)
		{
			SingletonMonoBehaviour<ToastManager>.Instance.SetToast(Localization.Get("guildfisherywarn2"));
		} else if (ret == 3)
		{
			SingletonMonoBehaviour<ToastManager>.Instance.SetToast(Localization.Get("guildfisherywarn3"));
		}
	}
}
