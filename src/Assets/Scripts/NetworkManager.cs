/*
 * Sends requests to a game server over HTTP, either one at a time or as a chained queue. Each send
 * builds a CSHeader, and SendPacket starts the Send2Server coroutine. That coroutine encrypts the
 * header's JSON, posts it, waits up to ten seconds, and hands the decrypted reply to the header's
 * CheckPacket, or calls ServerFail. The queue path swaps each header's success callback for
 * CheckQueue. A reply whose ret code is in the header's accepted list then sends the next dequeued
 * request, and onQueueEnd runs when none is left. The Send* helpers only fill a dictionary of
 * fields and pick a port and packet number.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class NetworkManager : SingletonMonoBehaviour<NetworkManager>
{
	public enum API { QUEST_Done = 11005 }
	/// <summary>
	/// The caller's callback for the queued request in flight; CheckQueue forwards every reply to
	/// it before deciding whether to continue.
	/// </summary>
	private System.Action<string, int> onQueueSuccess;
	/// <summary>
	/// Runs when an accepted reply arrives and the queue is already empty; set by InitQueue, which
	/// also clears the queue, so InitQueue belongs before the Enqueue calls.
	/// </summary>
	private System.Action onQueueEnd;
	/// <summary>
	/// The queued header now awaiting a reply; its rets array decides whether the chain advances.
	/// </summary>
	private CSHeader currentHeader;

	private Queue<CSHeader> _queue = new Queue<CSHeader>();

	public void ClearQueue()
	{
		_queue.Clear();
	}

	/// <summary>
	/// Reply handler set on each queued header. It always passes the reply to the original callback
	/// first, then advances only if ret matches one of the header's accepted codes; with rets {1},
	/// ret 1 sends the next item, while ret 2 stops the chain without calling onQueueEnd.
	/// </summary>
	void CheckQueue(string json, int ret)
	{
		onQueueSuccess(json, ret);
		bool ok = false;
		for (int i = 0;i < currentHeader.rets.Length; ++i)
		{
			if (currentHeader.rets[i] == ret)
			{
				ok = true;
				break;
			}
		}
		if (ok && SendQueue() == false)
		{
			if (onQueueEnd != null) onQueueEnd();
		}
	}

	/// <summary>
	/// Drops any leftover requests and replaces the completion callback; calling it with no
	/// argument clears the callback, so the chain then ends silently.
	/// </summary>
	public void InitQueue(System.Action onEnd = null)
	{
		ClearQueue();
		onQueueEnd = onEnd;
	}

	/// <summary>
	/// Builds a header but does not send it; SendQueue starts the chain. With no rets given only
	/// code 1 counts as success, and queued requests always use an OK failure popup.
	/// </summary>
	public void Enqueue(string ip, int port, int pnum, System.Action<string, int> onsuc, Dictionary<string, object> dic, bool eventblk = true, bool force = false, params int[] rets)
	{
		CSHeader ne = CSHeader.Create(ip, port, pnum);
		ne.onSuccess = onsuc;
		ne.dictionary = dic;
		ne.eventBlock = eventblk;
		ne.forceResend = force;
		ne.popupType = PopupType.OK;
		if (rets == null || rets.Length == 0)
			ne.rets = new int[] { 1 };
		else
			ne.rets = rets;
		_queue.Enqueue(ne);
	}

	/// <summary>
	/// Pops the next header, keeps its callback and puts CheckQueue in its place so the reply comes
	/// back here; it returns false on an empty queue, which CheckQueue treats as the end of the
	/// chain.
	/// </summary>
	public bool SendQueue()
	{
		bool ret = false;
		if (_queue.Count > 0)
		{
			currentHeader = _queue.Dequeue();
			onQueueSuccess = currentHeader.onSuccess;
			// A resend from ServerFail's popup reuses this header object, so its reply still goes
			// through CheckQueue.
			currentHeader.onSuccess = CheckQueue;
			SendPacket(currentHeader);
			ret = true;
		}
		return ret;
	}

	public void ResetUserInfo()
	{
		// Erases every PlayerPrefs key stored on the device, not just user fields.
		PlayerPrefs.DeleteAll();
	}

	/// <summary>
	/// With no dictionary, the body is the JsonUtility form of the header's serialized fields
	/// alone; failures default to a YES_NO retry popup.
	/// </summary>
	public void SendOnlyHeader(string ip, int port, int pnum, System.Action<string, int> onsuc, bool eventblk = true, bool force = true, PopupType type = PopupType.YES_NO)
	{
		CSHeader ne = CSHeader.Create(ip, port, pnum);
		ne.onSuccess = onsuc;
		ne.eventBlock = eventblk;
		ne.forceResend = force;
		ne.popupType = type;
		SendPacket(ne);
	}

	/// <summary>
	/// Builds a header with no address or packet number; assigning dictionary adds the common
	/// header keys into dic.
	/// </summary>
	public static CSHeader GetWithDictionary(Dictionary<string, object> dic)
	{
		CSHeader ne = CSHeader.Create();
		ne.dictionary = dic;
		return ne;
	}
	/// <summary>
	/// The two flags are stored as eventBlock and forceResend: the first shows a loading overlay
	/// during the request, the second lets a failure raise a retry popup.
	/// </summary>
	public void SendWithDictionary(string ip, int port, int pnum, System.Action<string, int> onsuc, Dictionary<string, object> dic, bool isOpenLoding = true, bool isOpenError = true, PopupType type = PopupType.YES_NO)
	{
		CSHeader ne = CSHeader.Create(ip, port, pnum);
		ne.onSuccess = onsuc;
		ne.dictionary = dic;
		ne.eventBlock = isOpenLoding;
		ne.forceResend = isOpenError;
		ne.popupType = type;
		SendPacket(ne);
	}

	/// <summary>
	/// Each request runs as its own coroutine on this component, so outside the queue several
	/// requests can be in flight at once.
	/// </summary>
	public void SendPacket(CSHeader pack)
	{
		StartCoroutine(Send2Server(pack));
	}

	IEnumerator Send2Server(CSHeader ne)
	{
		if (ne.eventBlock)
		{
			UIManager.Instance.OpenLoad();
		}
		// The body is rebuilt and encrypted on every send, including resends, so it carries a
		// fresh timestamp.
		string jsonstring = ne.GetEncJsonString();
		Dictionary<string, string> httpHeader = new Dictionary<string, string>();
		httpHeader.Add("Content-Type", "text/plain");
		httpHeader.Add("Content-Length", jsonstring.Length.ToString());
		WWW www = new WWW(ne.URL, System.Text.Encoding.UTF8.GetBytes(jsonstring), httpHeader);
		bool isNetTimeout = false;
		// Ten-second budget counted down by Time.deltaTime each frame; since deltaTime is scaled,
		// a timeScale of 0 stops the countdown.
		float dt = 10.0f;
		while (www.isDone == false)
		{
			dt -= Time.deltaTime;
			if (dt <= 0.0f)
			{
				isNetTimeout = true;
				break;
			}
			yield return null;
		}
		// The early exit skips the shared EndLoad below, so the timeout branch closes the loading
		// overlay itself.
		if (isNetTimeout)
		{
			ne.ServerFail();
			www.Dispose();
			if (ne.eventBlock)
				UIManager.Instance.EndLoad();
			yield break;
		}
		if (ne.eventBlock)
		{
			UIManager.Instance.EndLoad();
		}

		// A transport error goes to ServerFail without parsing; a clean reply is decrypted and
		// passed to CheckPacket, which calls the header's onSuccess.
		if (www.isDone)
		{
			if (string.IsNullOrEmpty(www.error))
			{
				string json = MUtil.Decrypt256(www.text);
				ne.CheckPacket(json);
			}
			else
			{
                ne.ServerFail();
            }
		}
		else
		{
			ne.ServerFail();
		}

		www.Dispose();
		www = null;
		yield break;
	}
	/// <summary>
	/// Shows a localized network error popup whose button leads back to the entry scene through
	/// GoTitle.
	/// </summary>
	public void NetworkError()
	{
		PopupManager.Instance.ShowPopup(string.Empty, Localization.Get("networkerror"),
			PopupType.OK, SortID.GOLD, 0, GoTitle);
	}

	/// <summary>
	/// Picks the scene transition from the current location; outside the lobby and battle nothing
	/// happens.
	/// </summary>
	public void GoTitle()
	{
		if (UIManager.Instance.onLobby)
		{
            UIManager.Instance.LoadScene(UIManager.SceneState.LOBBY_TO_ENTRY, true);
        }
        else if (UIManager.Instance.onBattle)
        {
            UIManager.Instance.LoadScene(UIManager.SceneState.BATTLE_TO_ENTRY, true);
        }
    }


    /// <summary>
    /// 장비추가
    /// </summary>
    public void SendEquipGear(SortID sid, long idx, System.Action<string, int> onEquip)
	{
		// Each Send* helper has this shape: a fresh dictionary of request fields, then
		// SendWithDictionary, by default with loading overlay and retry popup.
		Dictionary<string, object> hd = new Dictionary<string, object>();
		hd.Add("sortID", sid.ToInt());
		hd.Add("invenIDX", idx);

		SendWithDictionary(GameManager.GameIP, 11003, 1302, onEquip, hd);
	}

	/// <summary>
	/// 편지 버림
	/// </summary>
	public void SendDeleteLetter(long idx, System.Action<string, int> onDump)
	{
		Dictionary<string, object> hd = new Dictionary<string, object>();
		hd.Add("letterIDX", idx);
		SendWithDictionary(GameManager.GameIP, 11006, 1602, onDump, hd);
	}

	/// <summary>
	/// 편지 읽기
	/// </summary>
	public void SendReadLetter(long idx, System.Action<string, int> onDump)
	{
		Dictionary<string, object> hd = new Dictionary<string, object>();
		hd.Add("letterIDX", idx);
		// Passing false for both flags means no loading overlay and no retry popup on failure.
		SendWithDictionary(GameManager.GameIP, 11006, 1603, onDump, hd, false, false);
	}


	/// <summary>
	/// 옵션 변경
	/// </summary>
	/// <param name="type">대표(0) - 색다름(1) 변경</param>
	public void SendOptionChange(int type, int sortID, long idx, System.Action<string, int> onchange)
	{
		Dictionary<string, object> hd = new Dictionary<string, object>();
		hd.Add("changeType", type);
		hd.Add("sortID", sortID);
		hd.Add("invenIDX", idx);
		SendWithDictionary(GameManager.GameIP, 11003, 1310, onchange, hd);
	}

	/// <summary>
	/// 인벤 탭 변경
	/// </summary>
	public void SendInvenTabChange(SortID sid)
	{
		Dictionary<string, object> hd = new Dictionary<string, object>();
		hd.Add("sortID", (int)sid);
		// No callback is passed, so the reply is only checked for failure codes.
		SendWithDictionary(GameManager.GameIP, 11003, 1311, null, hd, false, false);
	}
	/// <summary>
	/// 물고기 대표 변경
	/// </summary>
	public void SendLockFish(long idx, System.Action<string, int> onLock)
	{
		Dictionary<string, object> hd = new Dictionary<string, object>();
		hd.Add("fishtankIDX", idx);
		SendWithDictionary(GameManager.GameIP, 11004, 1408, onLock, hd);
	}

	/// <summary>
	/// 퀘스트 완료
	/// </summary>
	public void SendDailyQuestDone(uint qid, System.Action<string, int> onEnd)
	{
		Dictionary<string, object> hd = new Dictionary<string, object>();
		hd.Add("questID", qid);
		SendWithDictionary(GameManager.GameIP, 11005, 1503, onEnd, hd);
	}

	public void SendGotchaBuy(uint gid, bool free, System.Action<string, int> onBuy)
	{
		Dictionary<string, object> hd = new Dictionary<string, object>();
		hd.Add("storeVer", Shop.gotchaVersion);
		hd.Add("gachaID", gid);
		// The flag is sent as 1 or 0, not as a bool.
		hd.Add("freeFlag", free ? 1 : 0);
		SendWithDictionary(GameManager.GameIP, 11007, 1711, onBuy, hd);
	}

	public void SendPvPUserBattleInfo(string uname, System.Action<string, int> onBattleInfo)
	{
		Dictionary<string, object> hd = new Dictionary<string, object>();
		hd.Add("searchUserName", uname);
		SendWithDictionary(GameManager.GameIP, 9100, 9104, onBattleInfo, hd);
	}

	public void SendPvPUserEquipInfo(string uname, System.Action<string, int> onEquipInfo)
	{
		Dictionary<string, object> hd = new Dictionary<string, object>();
		hd.Add("searchUserName", uname);
		SendWithDictionary(GameManager.GameIP, 9100, 9103, onEquipInfo, hd);
	}

	public void SendPvPUserFishTankInfo(string uname, System.Action<string, int> onFishInfo)
	{
		Dictionary<string, object> hd = new Dictionary<string, object>();
		hd.Add("searchUserName", uname);
		SendWithDictionary(GameManager.GameIP, 9100, 9102, onFishInfo, hd);
	}

	//--------------------------------------------------------------- GUILD ----------------
	public void SendRecommendGuild(string gname, System.Action<string, int> onRecommend)
	{
		Dictionary<string, object> hd = new Dictionary<string, object>();
		hd.Add("guildName", gname);
		SendWithDictionary(GameManager.GameIP, 9200, 9201, onRecommend, hd);
	}

	public void SendGuildSetup(int type, string value, System.Action<string, int> onSetup)
	{
		Dictionary<string, object> hd = new Dictionary<string, object>();
		hd.Add("guildName", Singleton<UserData>.Instance.GuildName);
		hd.Add("setType", type);
		hd.Add("setValue", value);
		SendWithDictionary(GameManager.GameIP, 9200, 9210, onSetup, hd);
	}

	public void SendGuildBuffUse(int btype, System.Action<string, int> onUse)
	{
		Dictionary<string, object> hd = new Dictionary<string, object>();
		hd.Add("skillNum", btype);
		SendWithDictionary(GameManager.GameIP, 9200, 9218, onUse, hd);
	}

	public void SendGuildUpgrade(int btype, int sortid, System.Action<string, int> onUpgrade)
	{
		Dictionary<string, object> hd = new Dictionary<string, object>();
		hd.Add("upType", btype);
		hd.Add("sortID", sortid);
		SendWithDictionary(GameManager.GameIP, 9200, 9219, onUpgrade, hd);
	}

	public void SendContestList(int type, System.Action<string, int> onList)
	{
		Dictionary<string, object> hd = new Dictionary<string, object>();
		hd.Add("type", type);
		SendWithDictionary(GameManager.GameIP, 9300, 9300, onList, hd);
	}
}
