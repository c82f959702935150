// Stands in for the game server's packet handlers: answers each packet number from the state (seed data and players), keeping what a request changed.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public partial class Server
	{
		// Packets answered with a part of the player (merged over the fixed answer of the same number, if any).
		static readonly Dictionary<int, string> PlayerParts = new Dictionary<int, string>
		{
			{ 1105, "info" }, { 1106, "info" }, { 1300, "inven" }, { 1400, "aqua" }, { 1320, "fishbook" },
			{ 1323, "collect" }, { 1111, "tutorial" }, { 1600, "mail" },
		};

		bool dirty;
		string pendingNick;
		readonly HashSet<int> unknown = new HashSet<int>();

		static JObject Ret(int ret, JObject fields = null)
		{
			JObject a = new JObject { ["ret"] = ret };
			if (fields != null)
				a.Merge(fields);
			return a;
		}

		JObject Player(long id) { return state["players"].Children<JObject>().FirstOrDefault(p => (long)p["userID"] == id); }

		JObject PlayerBySocial(string sid)
		{
			return sid == null || sid == "-1" ? null : state["players"].Children<JObject>().FirstOrDefault(p => (string)p["socialID"] == sid);
		}

		static JObject Who(JObject p, bool lv = false)
		{
			JObject a = new JObject { ["userID"] = p["userID"], ["userName"] = p["userName"] };
			if (lv)
				a["userLV"] = p["info"]["userLV"];
			return a;
		}

		static long Now { get { return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(); } }

		// Each area's handlers, in a file of its own beside this one, set the answer of the packets that are theirs (p: the player, or null).
		partial void Fishing(int num, JObject p, JObject q, ref JObject a);
		partial void Maps(int num, JObject p, JObject q, ref JObject a);
		partial void Inventory(int num, JObject p, JObject q, ref JObject a);
		partial void Aquarium(int num, JObject p, JObject q, ref JObject a);
		partial void QuestMail(int num, JObject p, JObject q, ref JObject a);
		partial void ShopGacha(int num, JObject p, JObject q, ref JObject a);
		partial void Lobby(int num, JObject p, JObject q, ref JObject a);
		partial void Guilds(int num, JObject p, JObject q, ref JObject a);
		partial void Contests(int num, JObject p, JObject q, ref JObject a);
		partial void PvpChat(int num, JObject p, JObject q, ref JObject a);
		partial void GuildPlay(int num, JObject p, JObject q, ref JObject a);

		JObject Answer(int num, JObject q)
		{
			JObject p = Player((long?)q["userID"] ?? -1);
			string sid = (string)q["socialID"];
			JObject fixedAnswer = state["answers"][num.ToString()] as JObject;
			JObject area = null;
			Fishing(num, p, q, ref area); Maps(num, p, q, ref area); Inventory(num, p, q, ref area); Aquarium(num, p, q, ref area);
			QuestMail(num, p, q, ref area); ShopGacha(num, p, q, ref area); Lobby(num, p, q, ref area); Guilds(num, p, q, ref area);
			Contests(num, p, q, ref area); PvpChat(num, p, q, ref area); GuildPlay(num, p, q, ref area);
			if (area != null)
				return area;
			switch (num)
			{
				case 1000: return Ret(1, new JObject { ["status"] = state["serverStatus"], ["message"] = state["serverMessage"], ["serverIP"] = "127.0.0.1" });
				case 1001: return BundleInfo();
				case 1101: // join: a new player, or the one this social account already has
					return Ret(1, Who(PlayerBySocial(sid) ?? NewPlayer(q)));
				case 1102: // check id: 2 known account, 3 unknown but a player to link it to, 1 unknown
					JObject known = PlayerBySocial(sid);
					return known != null ? Ret(2, Who(known, true)) : Ret(p != null ? 3 : 1);
				case 1103: // sync id: useNew 0 takes the known account; 1 links the account to this player (or a new one)
					JObject old = PlayerBySocial(sid);
					if ((int?)q["useNew"] == 0 && old != null)
						return Ret(1, Who(old));
					if (p == null)
						return Ret(1, Who(NewPlayer(q)));
					if (old != null && old != p)
						old["socialID"] = old["socialIDX"] = "-1";
					p["socialType"] = q["socialType"];
					p["socialID"] = sid;
					p["socialIDX"] = q["socialIDX"];
					dirty = true;
					return Ret(1, Who(p));
				case 1109: // nickname: 2 taken
					string nick = (string)q["userName"];
					if (state["players"].Any(o => (string)o["userName"] == nick && o != p))
						return Ret(2);
					if (p == null)
						pendingNick = nick;
					else
					{
						p["userName"] = nick;
						dirty = true;
					}
					return Ret(1);
			}
			if (PlayerParts.TryGetValue(num, out string part))
			{
				if (p == null)
					return Ret(num == 1105 ? 2 : 99);
				JObject a = Ret(1, fixedAnswer);
				a.Merge(p[part]);
				if (part == "info")
				{
					a["serverTime"] = Now;
					a["dayInitTime"] = new DateTimeOffset(DateTime.UtcNow.Date.AddDays(1)).ToUnixTimeMilliseconds();
				}
				return a;
			}
			if (p != null)
			{
				JObject info = (JObject)p["info"];
				switch (num)
				{
					case 1112: // tutorial done
						JArray t = (JArray)p["tutorial"]["data"];
						int n = (int)q["tutorialNum"];
						if (n >= 0 && n < t.Count)
							t[n] = 1;
						dirty = true;
						return Ret(1);
				}
			}
			if (fixedAnswer != null)
				return Ret(1, fixedAnswer);
			if (unknown.Add(num))
				Log("no handler for packet " + num + ", answered {\"ret\":1}");
			return Ret(1);
		}

		// Takes amount (gives, if negative) of gold (1), jewels (2) or energy (3); false if there is not enough.
		static bool Pay(JObject info, int sort, long amount)
		{
			string key = sort == 1 ? "userGold" : sort == 2 ? "userJewel" : sort == 3 ? "energy" : null;
			if (key == null)
				return true;
			long have = (long)info[key];
			if (have < amount)
				return false;
			info[key] = have - amount;
			return true;
		}

		static JObject Wallet(JObject info, JObject more = null)
		{
			JObject a = new JObject();
			foreach (string k in new[] { "userGold", "userJewel", "energy", "energyTime", "userEXP", "userNextEXP" })
				a[k] = info[k];
			if (more != null)
				a.Merge(more);
			return a;
		}

		JObject NewPlayer(JObject q)
		{
			JObject p = (JObject)state["newPlayer"].DeepClone();
			long id = (long)state["nextUserID"];
			state["nextUserID"] = id + 1;
			string sid = (string)q["socialID"] ?? "-1";
			p["userID"] = id;
			p["userName"] = pendingNick ?? (sid != "-1" ? sid : (string)p["userName"] + id);
			p["socialType"] = q["socialType"];
			p["socialID"] = sid;
			p["socialIDX"] = q["socialIDX"] ?? "-1";
			pendingNick = null;
			((JArray)state["players"]).Add(p);
			dirty = true;
			return p;
		}
	}
}
