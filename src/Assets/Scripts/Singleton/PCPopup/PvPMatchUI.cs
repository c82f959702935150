/*
 * Matchmaking screen shown while waiting for a PvP opponent. Create loads the prefab
 * asynchronously and Init shows the player's own card and the waiting state; enabling the object
 * connects the socket and schedules OnCancelMatch after 180 seconds. SetEnemyInfo blocks keys and
 * shows the opponent, and OnMatchEffectEnd releases keys and loads the battle scene.
 */
using UnityEngine;

public class PvPMatchUI : PopupUI
{
	public GameObject backbtn;

	public PvPUserListItem me;

	public PvPUserListItem enemy;

	public UIPlayTween pvpMatchTween;

	public GameObject waitEnemy;

	public GameObject vs;

	private static PvPMatchUI instance;

	public static PvPMatchUI Instance
	{
		get
		{
			return PvPMatchUI.instance;
		}
	}

	private void Awake()
	{
		PvPMatchUI.instance = this;
	}

	private void OnEnable()
	{
		SingletonMonoBehaviour<SocketIOManager>.Instance.Connect();
		SingletonMonoBehaviour<UIManager>.Instance.EndLoad();
		// Invoke's delay is in seconds, so an unanswered search cancels itself after three
		// minutes.
		base.Invoke("OnCancelMatch", 180f);
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		PvPMatchUI.instance = null;
	}

	public void Init()
	{
		this.me.SetUser(Singleton<UserData>.Instance);
		this.waitEnemy.SetActive(true);
		this.vs.SetActive(true);
		SingletonMonoBehaviour<AdbrixManager>.Instance.Retention("gamePlay", "pvpStart");
		this.Open();
	}

	public void OnMatch()
	{
		this.vs.SetActive(false);
		this.pvpMatchTween.Play(true);
	}

	public void SetEnemyInfo(PvPState.BattleUserData ud)
	{
		SingletonMonoBehaviour<UIManager>.Instance.keyBlock = true;
		this.waitEnemy.SetActive(false);
		this.enemy.SetUser(ud);
		this.enemy.cachedGameObject.SetActive(true);
		// Hiding the back button removes the manual cancel once an opponent is known.
		this.backbtn.SetActive(false);
	}

	public void OnMatchEffectEnd()
	{
		SingletonMonoBehaviour<UIManager>.Instance.keyBlock = false;
		GameManager.gameMode = GameMode.PVP;
		SingletonMonoBehaviour<UIManager>.Instance.LoadScene(UIManager.SceneState.LOBBY_TO_BATTLE, true);
	}

	public static void Create()
	{
		SingletonMonoBehaviour<CoroutineManager>.Instance.SetCoroutine(PvPMatchUI.Load());
	}

	private static System.Collections.IEnumerator Load()
	{
		AssetBundleRequest ar = AssetManager.LoadPrefabAsync("uiprefab", "PvPMatchUI");
		yield return ar;
		GameObject prefab = ar.asset as GameObject;
		GameObject go = NGUITools.AddChild(SingletonMonoBehaviour<PopupManager>.Instance.cachedGameObject, prefab);
		go.GetComponent<PvPMatchUI>().Init();
		yield break;
	}

	public void OnCancelMatch()
	{
		// CancelInvoke with no name stops every pending Invoke on this component, including the
		// timeout.
		base.CancelInvoke();
		SingletonMonoBehaviour<UIManager>.Instance.OpenLoad();
		SingletonMonoBehaviour<SocketIOManager>.Instance.EmitOnlyHeader("search_cancel");
	}
}
