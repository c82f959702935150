// The lobby's packets: energy growth, profile picture (1108), language (1107), notices (1120), coupons (1730), events (1801, 1802).
using System;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public partial class Server
	{
		partial void Lobby(int num, JObject p, JObject q, ref JObject a)
		{
			if (p != null)
				EnergyUsed(p, ref a);
			switch (num)
			{
				case 1120: // the notices running now
					a = Ret(1, new JObject { ["serverNoticeData"] = new JArray(state["answers"]["1120"]["serverNoticeData"]
						.Where(n => (long)n["startTime"] <= Now && Now < (long)n["endTime"])) });
					return;
			}
			if (p == null)
				return;
			JObject info = (JObject)p["info"];
			switch (num)
			{
				case 1107: // language: kept
					info["languageCode"] = q["languageCode"];
					dirty = true;
					a = Ret(1);
					return;
				case 1108: // profile picture: 0 one of the five pictures, 1 the social account's (not for a guest)
					int type = (int?)q["profileType"] ?? -1, pic = (int?)q["pictureID"] ?? -1;
					if (!(type == 0 && pic >= 0 && pic < 5 || type == 1 && (string)p["socialID"] != "-1"))
					{
						a = Ret(2);
						return;
					}
					info["profileType"] = type;
					info["pictureID"] = pic;
					dirty = true;
					a = Ret(1);
					return;
				case 1730: // coupon: its item comes by mail; 2 unknown, 3 used, 4 expired
					string code = (string)q["couponNum"];
					JToken c = state["coupons"].FirstOrDefault(x => (string)x["couponNum"] == code);
					JArray used = (JArray)(p["usedCoupons"] ?? (p["usedCoupons"] = new JArray()));
					a = c == null ? Ret(2) : used.Any(u => (string)u == code) ? Ret(3) : (long)c["endTime"] < Now ? Ret(4) : null;
					if (a != null)
						return;
					used.Add(code);
					JObject mail = (JObject)p["mail"];
					long letter = mail["letterData"].Select(l => (long)l["letterIDX"]).DefaultIfEmpty(0).Max() + 1;
					long item = mail["itemData"].Select(i => (long)i["itemIDX"]).DefaultIfEmpty(0).Max() + 1;
					((JArray)mail["letterData"]).Add(new JObject { ["letterIDX"] = letter, ["letterType"] = 1, ["checkRead"] = 0, ["title"] = "Coupon",
						["document"] = code, ["shortCut"] = "", ["deleteTime"] = 4102444800000 });
					((JArray)mail["itemData"]).Add(new JObject { ["itemIDX"] = item, ["letterIDX"] = letter, ["sortID"] = c["sortID"], ["itemID"] = c["itemID"],
						["buildUpLV"] = 0, ["option1ID"] = 0, ["option1Value"] = 0, ["option2ID"] = 0, ["option2Value"] = 0, ["option3ID"] = 0, ["option3Value"] = 0,
						["amount"] = c["amount"], ["received"] = 0 });
					dirty = true;
					a = Ret(1);
					return;
				case 1801:
					a = Ret(1, EventInfo(p, (int)q["eventID"]));
					return;
				case 1802:
					a = EventReward(p, (int)q["eventID"], (int)q["eventValue"]);
					return;
			}
		}

		// Grows the energy by the seed's charge time up to the maximum; true if it changed.
		bool Energy(JObject info)
		{
			JToken d = state["answers"]["1110"];
			int max = (int)d["maxChargingEnergy"];
			long step = (long)d["energyChargeTime"] * 1000, e = (long?)info["energy"] ?? 0, t = (long?)info["energyTime"] ?? 0, e0 = e, t0 = t;
			for (; e < max && t != 0 && t <= Now; t += step)
				e++;
			t = e >= max ? 0 : t == 0 ? Now + step : t;
			if (e == e0 && t == t0)
				return false;
			info["energy"] = e;
			info["energyTime"] = t;
			dirty = true;
			return true;
		}

		// Counts the energy that other packets took (for the energy event), then grows it.
		void EnergyUsed(JObject p, ref JObject a)
		{
			JObject info = (JObject)p["info"], ev = Events(p);
			long seen = (long?)ev["energySeen"] ?? -1, e = (long?)info["energy"] ?? 0;
			if (seen > e)
				ev["energyUsed"] = ((long?)ev["energyUsed"] ?? 0) + seen - e;
			if (Energy(info) && a != null && a["energyTime"] != null)
				a["energyTime"] = info["energyTime"];
			if (seen != (long)info["energy"])
			{
				ev["energySeen"] = info["energy"];
				dirty = true;
			}
		}

		JObject Events(JObject p)
		{
			return (JObject)(p["event"] ?? (p["event"] = state["newPlayer"]["event"].DeepClone()));
		}

		JObject EventInfo(JObject p, int id)
		{
			JObject ev = Events(p);
			switch (id)
			{
				case 1: return new JObject { ["supportLV"] = ev["supportLV"] };
				case 2: return new JObject { ["totalChargeDay"] = 0, ["todayCharge"] = 0 }; // no purchase completes
				case 5: // rewards earned by the energy used (one for each baseValue), not yet taken
					JToken r = state["answers"]["1800"]["eventData"].First(e => (int)e["eventID"] == 5);
					return new JObject { ["catchFishCount"] = ((long?)ev["energyUsed"] ?? 0) / (int)r["baseValue"] - ((int?)ev["energyRewards"] ?? 0) };
				case 4: return new JObject { ["loginRewardTime"] = ev["loginRewardTime"], ["loginRewardCount"] = ev["loginRewardCount"] };
				case 9:
					JObject a = new JObject { ["PVPCount"] = ev["pvpCount"] };
					foreach (int n in new[] { 5, 10, 20 })
						a["PVP" + n + "Reward"] = ev["pvpRewards"].Any(r => (int)r == n) ? 1 : 0;
					return a;
			}
			return new JObject();
		}

		// An event's reward, once, when its condition holds: 2 not yet, 3 taken, 4 no such reward or event.
		JObject EventReward(JObject p, int id, int value)
		{
			JObject ev = Events(p), info = (JObject)p["info"];
			JToken running = state["answers"]["1800"]["eventList"].FirstOrDefault(e => (int)e["eventID"] == id && (long)e["endTime"] > Now);
			JToken row = state["answers"]["1800"]["eventData"].FirstOrDefault(e => (int)e["eventID"] == id && (id == 5 || (int)e["baseValue"] == value));
			if (running == null || row == null)
				return Ret(4);
			switch (id)
			{
				case 1: // level-up support: bought, the level reached
					if ((int)ev["supportLV"] < 0 || (int)info["userLV"] < value)
						return Ret(2);
					if (value <= (int)ev["supportLV"])
						return Ret(3);
					ev["supportLV"] = value;
					break;
				case 4: // connect: the next day's reward, once a day
					if (value != (int)ev["loginRewardCount"] + 1)
						return Ret(3);
					if ((long)ev["loginRewardTime"] > Now)
						return Ret(2);
					ev["loginRewardCount"] = value;
					ev["loginRewardTime"] = new DateTimeOffset(DateTime.UtcNow.Date.AddDays(1)).ToUnixTimeMilliseconds();
					break;
				case 5: // energy used
					if ((long)EventInfo(p, 5)["catchFishCount"] <= 0)
						return Ret(2);
					ev["energyRewards"] = ((int?)ev["energyRewards"] ?? 0) + 1;
					break;
				case 9: // PvP games played
					if ((int)ev["pvpCount"] < value)
						return Ret(2);
					if (ev["pvpRewards"].Any(r => (int)r == value))
						return Ret(3);
					((JArray)ev["pvpRewards"]).Add(value);
					break;
				default:
					return Ret(4);
			}
			Pay(info, (int)row["getSortID"], -(long)row["getAmount"]);
			dirty = true;
			JObject a = Ret(1, Wallet(info, EventInfo(p, id)));
			a["getSortID"] = row["getSortID"];
			a["getItemID"] = row["getItemID"];
			a["getAmount"] = row["getAmount"];
			return a;
		}
	}
}
