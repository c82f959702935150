/*
 * Holds the server's list of running events and the counters shown by event UI. OnEventInfo parses
 * the event JSON, sorts entries by ordering and, when the new-user event is present, queues a
 * follow-up request whose reply sets NewUserEventEnable. CreateEvents needs that data first: it
 * turns each unexpired, supported entry into a list item stacked down the scroll view.
 * SendEventInfo and SendEventReward post requests with the event ID and hand the reply to the
 * caller's callback.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class GameEvent : Singleton<GameEvent>
{
	#region event
	[Serializable]
	public struct EventList
	{
		public List<EventInfo> eventList;
		public List<EventData> eventData;

		public int Count
		{
			get {
				// A list missing from the JSON leaves eventList null, which reads as a count of
				// zero here.
				if(eventList == null) { return 0; }

				return eventList.Count;
			}
		}

		public EventInfo this[int idx]
		{
			get { return eventList[idx]; }
		}
	}

	[Serializable]
	public struct EventData
	{
		public int eventID;
		
		public int baseValue;
		
		public byte getSortID;
		public uint getItemID;
		public byte option1ID;
		public float option1Value;
		public byte option2ID;
		public float option2Value;
		public byte option3ID;
		public float option3Value;
		public uint getAmount;
	}

	[Serializable]
	public struct EventInfo
	{
		public int eventID;
		public byte ordering;
		public long endTime;
	}

	#endregion event

	// 이벤트 리스트
	public EventList events { get; private set; }


	#region Item
	public int LevelUpReward{ get; set; }

	public int RelaySpendDays{ get; set; }
	public bool RelaySpendEnable{ get; set; }

	public int FishCatchRemainCount{ get; set; }

	public int NewUserDay{ get;set; }
	public long loginRewardTime{ get; set; }
	public int loginRewardCount{ get; set; }
	public bool NewUserEventEnable{ get; set; }

	public int pvpPlayCount{ get; set; }
	public bool pvp5Reward{ get; set; }
	public bool pvp10Reward{ get; set; }
	public bool pvp20Reward{ get; set; }
	#endregion

	private static int SortEvent(EventInfo a, EventInfo b)
	{
		// Orderings are bytes, so the difference fits in an int without overflow; lower ordering
		// sorts first.
		return a.ordering - b.ordering;
	}

	public void OnEventInfo(string json, int ret)
	{
		// ret == 1 is the success result; on any other value the previous events are kept.
		if(ret == 1)
		{
			events = JsonUtility.FromJson<EventList>(json);

			events.eventList.Sort(SortEvent);

			if(ExistEvent(GameEventIDs.NewUser))
			{
				var data = new Dictionary<string, object>();
				// Uses the same message codes SendEventInfo sends, but queued, with OnNewUserInfo
				// as the reply handler.
				data["eventID"] = (int)GameEventIDs.NewUser;

				SingletonMonoBehaviour<NetworkManager>.Instance.Enqueue(GameManager.GameIP, 
				                                                        11008, 
				                                                        1801, 
				                                                        OnNewUserInfo, data, true, false, null);
			}
		}
	}

	private void OnNewUserInfo(string json, int ret)
	{
		if(ret == 1)
		{
			var dic = MUtil.GetDictionaryByJson(json);
			var endTime = MUtil.SafeGetValue<long>(dic, "newUserEventEnd");

			// An end time of 0 disables the event; otherwise it stays enabled only while the
			// current UTC milliseconds are before the end, e.g. end 1000 and now 999 gives true.
			NewUserEventEnable = endTime == 0 ? false : UtcTime.NowMillis < endTime;
		}
	}

	public bool ExistEvent(GameEventIDs id)
	{
		// Reads events.eventList directly, so OnEventInfo must have succeeded first; before that
		// the list is null.
		var idx = events.eventList.FindIndex(t => t.eventID == (int)id);
		return idx >= 0;
	}

	public EventInfo GetEventInfo(GameEventIDs id)
	{
		// List.Find returns a default EventInfo with eventID 0 when nothing matches, so a missing
		// event looks like one with ID 0 unless ExistEvent is checked.
		return events.eventList.Find(t => t.eventID == (int)id);
	}

	public List<EventData> GetEventData(GameEventIDs id)
	{
		return events.eventData.FindAll(t => t.eventID == (int)id);
	}

	public List<GameObject> CreateEvents(GameObject root, UIScrollView horizonSv, UIScrollView verticalSv)
	{
		var iPos = 0;
		var ret = new List<GameObject>();

		for(var i = 0; i < events.Count; ++i)
		{
			// 신규 유저 혜택 제거
			GameEvent.EventInfo evt = events.eventList[i];
			// Event ID 8 is dropped unless OnNewUserInfo enabled the new-user event.
			if(evt.eventID == 8 && !NewUserEventEnable)
			{
				continue;
			}

			// 만료시간 걸러냄
			if(events.eventList[i].endTime <= UtcTime.NowMillis)
				continue;

			GameObject res = null;
			switch((GameEventIDs)events.eventList[i].eventID)
			{
				case GameEventIDs.LevelUp:
				{
					res = AssetManager.LoadPrefab("uiprefab", "LevelUpEventListItem", "Assets/Contents/Prefab/Event/LevelUpEventListItem.prefab");
				}
				break;
				case GameEventIDs.RelaySpend:
				{
					res = AssetManager.LoadPrefab("uiprefab", "RelaySpendEventListItem", "Assets/Contents/Prefab/Event/RelaySpendEventListItem.prefab");
				}
				break;
				case GameEventIDs.AccumSpend:
				{
					res = AssetManager.LoadPrefab("uiprefab", "AccumSpendEventList", "Assets/Contents/Prefab/Event/AccumSpendEventList.prefab");
				}
				break;
				case GameEventIDs.Connect:
				{
					res = AssetManager.LoadPrefab("uiprefab", "ConnectEventListItem", "Assets/Contents/Prefab/Event/ConnectEventListItem.prefab");
				}
				break;
				case GameEventIDs.UseEnergy:
				{
					res = AssetManager.LoadPrefab("uiprefab", "UseEnergyEventListItem", "Assets/Contents/Prefab/Event/UseEnergyEventListItem.prefab");
				}
				break;
				// EventFish and WordFish, like any unlisted ID, load no prefab and so add nothing.
				case GameEventIDs.EventFish:
				break;
				case GameEventIDs.WordFish:
				break;
				case GameEventIDs.NewUser:
				{
					res = AssetManager.LoadPrefab("uiprefab", "NewUserEventListItem", "Assets/Contents/Prefab/Event/NewUserEventListItem.prefab");
				}
				break;
				case GameEventIDs.PvP:
				{
					res = AssetManager.LoadPrefab("uiprefab", "PvPEventListItem", "Assets/Contents/Prefab/Event/PvPEventListItem.prefab");
				}
				break;
			}

			if(res != null)
			{
				var go = NGUITools.AddChild(root, res);
				ret.Add(go);
				
				// Only created items advance the offset, so rows stay 160 units apart with no
				// gaps: the first at y 0, the next at -160, then -320.
				go.transform.localPosition = new Vector3(0, iPos, 0);
				// Each item receives both scroll views; the prefab must carry an EventListItem
				// component.
				go.GetComponent<EventListItem>().Init(horizonSv, verticalSv);

				iPos -= 160;
			}
			
		}


		return ret;
	}

	#region Event API

	public void SendEventInfo(int eventid, Action<string,int> onInfo)
	{
		var data = new Dictionary<string, object>();
		data["eventID"] = eventid;

		SingletonMonoBehaviour<NetworkManager>.Instance.SendWithDictionary(GameManager.GameIP, 
		                                                                   11008, 
		                                                                   1801, 
		                                                                   onInfo, data, true, true, PopupType.YES_NO);
	}

	public void SendEventReward(int eventid, int eventvalue, Action<string,int> onReward)
	{
		var data = new Dictionary<string, object>();
		data["eventID"] = eventid;
		data["eventValue"] = eventvalue;

		SingletonMonoBehaviour<NetworkManager>.Instance.SendWithDictionary(GameManager.GameIP, 
		                                                                   11008, 
		                                                                   1802, 
		                                                                   onReward, data, true, true, PopupType.YES_NO);
	}




	#endregion Event API
	
}
