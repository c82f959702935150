/*
 * Guild chat popup with two scrolling NGUI tables: guild messages in `table`, broadcast notices in
 * `broadTable`. `Create` asks the `Chat` singleton to connect if its socket is down, then loads
 * the prefab in a coroutine, parents it under the popup manager and calls `Init`. `Init`
 * subscribes to `onGuildMsg` and replays the stored `chatlist` only for guild members, and
 * `OnDestroy` unsubscribes. Rows get zero-padded running names, and each list drops its oldest row
 * once it passes 100.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ChatPopup : DisappearPopupUI {

	/// <summary>
	/// Set in `Awake` and cleared in `OnDestroy`, so it is null while no popup exists.
	/// </summary>
	private static ChatPopup instance;
    public static ChatPopup Instance {
        get {
            return instance;
        }
    }

	public UIScrollView scrollv;
	public UITable table;

	public UIScrollView broadv;
	public UITable broadTable;

	public GameObject mentPrefab;

	public GameObject notiPrefab;

	public UILabel msg;

	public UIInput input;

	public GameObject onGuild;
	public GameObject noGuild;

	private List<GameObject> ments = new List<GameObject>();

	private List<GameObject> broads = new List<GameObject>();

	/// <summary>
	/// Running number shared by both tables: reset in `Init`, and bumped by both `AddMent` and
	/// `AddBroad`.
	/// </summary>
	private int currentCount;

	public static void Create() {
		// The connect call is not waited on; the prefab load starts right after it either way.
		if (SingletonMonoBehaviour<Chat>.Instance.socketio.IsConnected == false) {
			SingletonMonoBehaviour<Chat>.Instance.Connect();
		}
		SingletonMonoBehaviour<CoroutineManager>.Instance.SetCoroutine(Load());
	}

	private static IEnumerator Load() {
		var ar = AssetManager.LoadPrefabAsync("uiprefab", "ChatPopup");
		yield return ar;
		var prefab = ar.asset as GameObject;

		var go = NGUITools.AddChild(SingletonMonoBehaviour<PopupManager>.Instance.cachedGameObject, prefab);
		go.GetComponent<ChatPopup>().Init();
	}

	private void Init() {
        msg.text = Localization.Get("taptoinput");

		currentCount = 0;

		// Each table relayout resets its scroll view to the start position.
		table.onReposition += OnTable;
		broadTable.onReposition += OnBroadTable;

		if(Singleton<UserData>.Instance.OnGuild) {
			onGuild.SetActive(true);
            SingletonMonoBehaviour<Chat>.Instance.onGuildMsg += OnGuildMsg;

			// Stored history is added first, and later messages arrive through `OnGuildMsg`.
			for(int i=0; i < SingletonMonoBehaviour<Chat>.Instance.chatlist.Count; i++) {
				ChatMsg chatMsg = SingletonMonoBehaviour<Chat>.Instance.chatlist[i];
				AddMent(chatMsg);
			}
		}
		else {
			noGuild.SetActive(true);
		}

		Open();
	}

	private void OnBroadTable() {
		broadv.ResetPosition();
	}

	private void OnTable() {
		scrollv.ResetPosition();
	}

	private void OnGuildMsg(ChatMsg msg) {
		AddMent (msg);
	}

	private void CheckChatMax() {
		// One row is added per call, so dropping the oldest row when the count exceeds 100 holds
		// the list at 100; for example, the 101st add destroys `ments[0]`.
		if(ments.Count > 100) {
			GameObject go = ments[0];
			NGUITools.Destroy(go);
			ments.RemoveAt(0);
		}
	}

	private void CheckBroadMax() {
		if(broads.Count > 100) {
			GameObject go = broads[0];
			NGUITools.Destroy(go);
			broads.RemoveAt(0);
		}
	}

	public void AddMent(ChatMsg cm) {

		GameObject go;

		// `msgType` 0 uses the normal chat prefab. Any other value puts a broadcast row into this
		// same guild table.
		if(cm.msgType == 0) {
			go = NGUITools.AddChild(table.gameObject, mentPrefab);
			go.GetComponent<NormalChat>().Init(cm);
		}
		else {
			go = NGUITools.AddChild(table.gameObject, notiPrefab);
			go.GetComponent<BroadcastChat>().Init(cm);
		}

		// `d6` pads to six digits, so 42 becomes "000042".
		go.name = string.Format("{0:d6}", currentCount++);

		ments.Add(go);

		CheckChatMax();

		table.repositionNow = true;
	}

	public void AddBroad(ChatMsg cm) {
		GameObject go = NGUITools.AddChild(broadTable.gameObject, notiPrefab);
		go.name = string.Format("{0:d6}", currentCount++);
		go.GetComponent<BroadcastChat>().Init(cm);

		broads.Add(go);

		CheckBroadMax();

		broadTable.repositionNow = true;
	}

	void Awake() {
		instance = this;
	}

    protected override void OnDestroy() {
		base.OnDestroy();
        instance = null;
		// Null check covers teardown after the `Chat` singleton is already gone.
		if(SingletonMonoBehaviour<Chat>.Instance != null) {
			SingletonMonoBehaviour<Chat>.Instance.onGuildMsg -= OnGuildMsg;
		}
	}

	public void OnSubmit() {
		// Empty input sends nothing. After a send, the field is cleared and the tap-to-input hint
		// is restored.
		if (string.IsNullOrEmpty(input.value)) {
			return;
		}
		SingletonMonoBehaviour<Chat>.Instance.SendGuildChat(input.value);
		input.value = string.Empty;
		msg.text = Localization.Get("taptoinput");
	}
}
