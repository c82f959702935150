// PvP handlers (9100-9108): each player's "pvp" (pvp_point, pvp_fish_tank_we, fish_list: the PvP tank that 1404 fills, bestPoint, bestRanking,
// wCount, lCount, dCount, log: the last battle as 9108 answers it); the ranking orders the stored players with a "pvp" part by points.
using System;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public partial class Server
	{
		static JArray Tank(JObject p)
		{
			return (JArray)(p["pvp"]["fish_list"] ?? (p["pvp"]["fish_list"] = new JArray()));
		}

		static JObject TankAnswer(JObject p)
		{
			return Ret(1, new JObject { ["fish_list"] = new JArray(Tank(p).OrderBy(f => (int)f["slotNum"])), ["totalWeight"] = p["pvp"]["pvp_fish_tank_we"] });
		}

		static void Weigh(JObject p)
		{
			p["pvp"]["pvp_fish_tank_we"] = Tank(p).Sum(f => (double)f["weight"]);
		}

		JObject[] Ranked()
		{
			return state["players"].Children<JObject>().Where(o => o["pvp"] != null).OrderByDescending(o => (long)o["pvp"]["pvp_point"]).ThenBy(o => (long)o["userID"]).ToArray();
		}

		int RankOf(JObject p) { return Array.IndexOf(Ranked(), p) + 1; }

		// Points and rank after a battle also move the player's best ones.
		void Best(JObject p)
		{
			JObject v = (JObject)p["pvp"];
			v["bestPoint"] = Math.Max((long?)v["bestPoint"] ?? 0, (long)v["pvp_point"]);
			int rank = RankOf(p), best = (int?)v["bestRanking"] ?? 0;
			v["bestRanking"] = best == 0 ? rank : Math.Min(best, rank);
		}

		partial void PvpChat(int num, JObject p, JObject q, ref JObject a)
		{
			if (num < 9100 || num > 9108)
				return;
			if (p == null || p["pvp"] == null)
			{
				a = Ret(99);
				return;
			}
			JObject v = (JObject)p["pvp"];
			JObject other = num >= 9102 && num <= 9104 ? PlayerNamed((string)q["searchUserName"]) : p;
			if (other == null || other["pvp"] == null)
			{
				a = Ret(2);
				return;
			}
			switch (num)
			{
				case 9100: // PvP info: 1 the tank is set, 2 it is empty
					a = Ret(Tank(p).Count > 0 ? 1 : 2, new JObject { ["pvp_point"] = v["pvp_point"], ["pvp_fish_tank_we"] = v["pvp_fish_tank_we"] });
					return;
				case 9101: // the ranking, the player's place in it
					JObject[] ranked = Ranked();
					a = Ret(1, new JObject { ["myRanking"] = Array.IndexOf(ranked, p) + 1, ["rank_list"] = new JArray(ranked.Take(100).Select(o => UserCard(o,
						new JObject { ["countryCode"] = state["countryCode"], ["pvpPoint"] = o["pvp"]["pvp_point"] }))) });
					return;
				case 9102: // a player's PvP tank, a row for each slot (fishID 0 an empty one), as PvPUserInfoPopup and PvPAquaPreviewPopup read it
					a = Ret(1, new JObject { ["fish_list"] = new JArray(Enumerable.Range(0, 3).Select(i => Tank(other).FirstOrDefault(f => (int)f["slotNum"] == i)
						?? new JObject { ["slotNum"] = i, ["fishID"] = 0 })), ["totalWeight"] = other["pvp"]["pvp_fish_tank_we"] });
					return;
				case 9103: // a player's equipped rod, line and lure
					JObject inven = (JObject)other["inven"], info = (JObject)other["info"];
					a = Ret(1, new JObject { ["rod_info"] = Item(inven, "rod", (long)info["onRodIDX"]), ["line_info"] = Item(inven, "line", (long)info["onLineIDX"]),
						["lure_info"] = Item(inven, "lure", (long)info["onLureIDX"]) });
					return;
				case 9104: // a player's PvP record
					JObject r = (JObject)other["pvp"];
					int w = (int?)r["wCount"] ?? 0, l = (int?)r["lCount"] ?? 0, d = (int?)r["dCount"] ?? 0;
					a = Ret(1, new JObject { ["pvpPoint"] = r["pvp_point"], ["bestPoint"] = r["bestPoint"] ?? r["pvp_point"], ["pvpRanking"] = RankOf(other),
						["bestRanking"] = r["bestRanking"] ?? 0, ["wCount"] = w, ["lCount"] = l, ["dCount"] = d, ["bCount"] = w + l + d });
					return;
				case 9105: // the player's PvP tank
					a = TankAnswer(p);
					return;
				case 9106: // two slots swap their fish: 2 a slot out of the tank or without a fish
					int s1 = (int?)q["slot1"] ?? -1, s2 = (int?)q["slot2"] ?? -1;
					JObject f1 = Tank(p).Children<JObject>().FirstOrDefault(f => (int)f["slotNum"] == s1);
					if (f1 == null || s2 < 0 || s2 > 2)
					{
						a = Ret(2);
						return;
					}
					JObject f2 = Tank(p).Children<JObject>().FirstOrDefault(f => (int)f["slotNum"] == s2);
					f1["slotNum"] = s2;
					if (f2 != null)
						f2["slotNum"] = s1;
					dirty = true;
					a = TankAnswer(p);
					return;
				case 9107: // a fish of the PvP tank thrown away: 2 no fish in that slot
					JObject gone = Tank(p).Children<JObject>().FirstOrDefault(f => (int)f["slotNum"] == ((int?)q["slot"] ?? -1));
					if (gone == null)
					{
						a = Ret(2);
						return;
					}
					gone.Remove();
					Weigh(p);
					dirty = true;
					a = TankAnswer(p);
					return;
				case 9108: // the last battle's log: 2 none
					a = v["log"] is JObject log ? Ret(1, log) : Ret(2);
					return;
			}
		}
	}
}
