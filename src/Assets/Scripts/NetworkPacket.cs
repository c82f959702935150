/*
 * Builds the request header sent with each server call and handles the reply. A header carries six
 * serialized fields plus routing data that is not serialized. When a dictionary is attached, those
 * fields are copied into it and the dictionary becomes the body. GetEncJsonString produces the
 * encrypted body, and CheckPacket reads the ret code, raising a failure popup for some codes
 * before calling the success callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// 패킷 날릴 때 이거 하나 신경쓰면 됨
/// </summary>
[Serializable]
public class CSHeader
{
	[SerializeField]
	string		comm;
	[SerializeField]
	long		userID;
	[SerializeField]
	int			gameVer;
	[SerializeField]
	int			gameID;
	[SerializeField]
	int			dataVer;
	[SerializeField]
	long		time;

	/// <summary>
	/// Reply codes that NetworkManager's queue counts as success; kept out of the serialized body.
	/// </summary>
	[NonSerialized]
	public	int[]	rets;
	// 이후는 서버로 보내지 않음
	int packetNum;
	string ip;
	int port;

	System.Action<string, int> _onSuccess;
	private bool _eventBlock;
	private bool _forceResend;
	private int _popupType;

	#region 딕셔너리 버전
	Dictionary<string, object> dic;

	#endregion

	/// <summary>
	/// Private, so headers come only from Create, which fills the version, user and time fields.
	/// </summary>
	private CSHeader()
	{
	}

	#region [custom]
	public System.Action<string, int> onSuccess
	{
		get { return _onSuccess; }
		set { _onSuccess = value; }
	}

	public bool eventBlock
	{
		get { return _eventBlock; }
		set { _eventBlock = value; }
	}

	public bool forceResend
	{
		get { return _forceResend; }
		set { _forceResend = value; }
	}

	public PopupType popupType
	{
		get { return (PopupType)_popupType; }
		set { _popupType = (int)value; }
	}

	[NonSerialized]
	public string content;

	/// <summary>
	/// 딕셔너리에 헤더 추가(딕셔너리에만 사용)
	/// </summary>
	public Dictionary<string, object> dictionary
	{
		// Uses Dictionary.Add, which throws on a duplicate key, so a dictionary that already holds
		// any of these keys, or is given to a second header, raises an exception; time starts at 0
		// and is set at send time.
		set
		{
			dic = value;
            if (dic == null)
                return;
			dic.Add("comm", comm);
			dic.Add("userID", userID);
			dic.Add("gameVer", gameVer);
			dic.Add("gameID", gameID);
			dic.Add("dataVer", dataVer);
			dic.Add("time", 0L);
		}
	}

	public string URL
	{
		get
		{
			var str = GameObjectUtil.MakeString();
			str.Append("http://"); str.Append(ip);
			str.Append(":"); str.Append(port);
			str.Append("/"); str.Append(packetNum);
			return str.ToString();
		}
	}

	public static CSHeader Create()
	{
		CSHeader p = new CSHeader();
		p.gameVer = GameManager.Instance.GameVersion;
		p.gameID = GameManager.Instance.GameID;
		p.dataVer = GameManager.DataVersion;
		p.userID = GameManager.UserID;
		p.time = UtcTime.NowMillis;
		p.comm = "AND";
		return p;
	}

	public static CSHeader Create(string ip, int port, int packnum)
	{
		CSHeader p = Create();
		p.ip = ip;
		p.port = port;
		p.packetNum = packnum;
		return p;
	}

	public string GetEncJsonString()
	{
		// The timestamp is refreshed on every call and, for dictionary bodies, written into the
		// "time" key.
		time = UtcTime.NowMillis;
		// If not null, it's dictionary work
		if (dic == null)
		{
			content = JsonUtility.ToJson(this);
		}
		else
		{
			dic["time"] = time;
			content = MUtil.Serialize(dic);
		}
		return MUtil.AESEncrypt256(content);
	}

	/// <summary>
	/// 서버에서 쫓아냄
	/// </summary>
	public void ServerFail()
	{
		// Without forceResend a failure is silent; with it, the popup's button resends this same
		// header.
		if (forceResend)
		{
			PopupManager.Instance.ShowPopup(string.Empty, "Network Error(" + packetNum + ")", popupType,
				SortID.GOLD, 0, Resend
			);
		}
	}

	void Resend()
	{
		NetworkManager.Instance.SendPacket(this);
	}

	public void CheckPacket(string json)
	{
		SCHeader sch = JsonUtility.FromJson<SCHeader>(json);
		// Codes 0, 98 and 99 raise the failure popup, yet the success callback still runs with
		// that code afterwards.
		switch(sch.ret)
		{
			case 0:
			case 98:
			case 99:
				ServerFail();
				break;
		}
		if (_onSuccess != null)
			_onSuccess(json, sch.ret);
	}	
	#endregion
}

public class SCHeader
{
	public int ret;
	public int error;
}
