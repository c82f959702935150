// The map's packets: opening the sub-area whose opening time has run out (1308), and boosting its opening with gold or jewels (1309); the next sub-area's opening, started by an area's last quest.
using System;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public partial class Server
	{
		// An area's last quest done (its fish wild, the client's wildFishFlag) starts the opening of the next quest's sub-area, once:
		// at the catch that does it (1201) or, done before, at the login (1105), whose answers tell the client (openAreaID, openAreaTime).
		void StartOpening(JObject p)
		{
			JObject info = (JObject)p["info"];
			JToken[] quests = state["answers"]["1500"]["mainQuestData"].ToArray();
			JToken cur = quests.FirstOrDefault(m => (int)m["questID"] == (int)p["quest"]["mainQuestID"]);
			JToken next = cur == null ? null : quests.FirstOrDefault(m => (int)m["questID"] == (int)cur["questID"] + 1);
			JToken fish = cur == null ? null : state["answers"]["1100"]["fishData"].FirstOrDefault(f => (int)f["fishID"] == (int)cur["fishID"]);
			JToken area = next == null ? null : state["answers"]["1100"]["fisheryData"].FirstOrDefault(f => (uint)f["areaID"] == (uint)next["areaID"]);
			if ((int)p["quest"]["mainQuestState"] != 1 || fish == null || (int)fish["boss"] != 2 || area == null || (uint)info["openAreaID"] == (uint)area["areaID"])
				return;
			info["openAreaID"] = area["areaID"];
			info["openAreaTime"] = Now + (long)area["openTime"];
			dirty = true;
		}

		partial void Maps(int num, JObject p, JObject q, ref JObject a)
		{
			if (num == 1105 && p != null)
				StartOpening(p);
			if ((num != 1308 && num != 1309) || p == null)
				return;
			JObject info = (JObject)p["info"];
			uint id = (uint?)q["areaID"] ?? 0;
			JToken area = state["answers"]["1100"]["fisheryData"].FirstOrDefault(f => (uint)f["areaID"] == id);
			// The sub-area of the current main quest is the one being opened (openAreaID, openAreaTime: 0 once open).
			JToken quest = state["answers"]["1500"]["mainQuestData"].FirstOrDefault(m => (int)m["questID"] == (int)p["quest"]["mainQuestID"]);
			bool opening = area != null && quest != null && id == (uint)quest["areaID"] && id / 100 <= (int)info["licenseID"]
				&& id == (uint)info["openAreaID"] && (long)info["openAreaTime"] != 0;
			long left = Math.Max(0, (long)info["openAreaTime"] - Now);
			JObject opened = new JObject { ["openAreaID"] = info["openAreaID"], ["openAreaTime"] = info["openAreaTime"] };
			if (num == 1308) // 1 opened; 2 not the sub-area being opened, or its time not yet over
			{
				if (!opening || left > 0)
					a = Ret(2, opened);
				else
				{
					info["openAreaTime"] = 0;
					dirty = true;
					a = Ret(1, new JObject { ["openAreaID"] = id, ["openAreaTime"] = 0 });
				}
				return;
			}
			// 1309: the area's price for each 10 minutes left, counted as the client's timer shows it; 3 not enough, 4 nothing to boost
			if (!opening)
			{
				a = Ret(4, Wallet(info, opened));
				return;
			}
			TimeSpan ts = TimeSpan.FromMilliseconds(left);
			int minutes = ts.Hours * 60 + ts.Minutes;
			long price = (long)area["payAmount"] * (minutes == 0 ? 1 : minutes / 10 + 1);
			if (!Pay(info, (int)area["paySortID"], price))
			{
				a = Ret(3, Wallet(info, opened));
				return;
			}
			info["openAreaTime"] = 0;
			dirty = true;
			a = Ret(1, Wallet(info, new JObject { ["openAreaID"] = id, ["openAreaTime"] = 0 }));
		}
	}
}
