// Stands in for the game's socket.io servers: Engine.IO v4 / Socket.IO v5 over WebSocket, guild chat (ChatPort) and PvP matching (PvpPort).
// Open `0{"sid":..,"upgrades":[],"pingInterval":25000,"pingTimeout":20000}`; `40` -> `40{"sid":..}`; the server pings `2`, the client answers `3`;
// events `42["name",data]`: the client's data is the encrypted packet text (a JSON string); the server's data is a plain JSON object.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public partial class Server
	{
		class Conn
		{
			public WebSocket ws;	// null: a seed player's side, played by the stand-in
			public bool pvp;
			public string guild;
			public JObject user;	// PvP: the player (from the header)
			public Conn foe;	// PvP: the matched player
			public bool searching, ready;
			public long endTime;	// PvP: the room's end
			public List<JObject> fish;	// PvP: the fish this player fights (the foe's tank)
			public int caught;
			public Timer timer;	// PvP: the seed player's search, then its play; the battle's end
		}

		readonly List<Conn> conns = new List<Conn>();
		readonly Dictionary<string, List<JObject>> chats = new Dictionary<string, List<JObject>>();

		void CloseSockets()
		{
			lock (conns)
				foreach (Conn c in conns)
					c.ws.Abort();
		}

		static void Send(Conn c, string text)
		{
			if (c.ws == null)
				return;
			try
			{
				lock (c)
					c.ws.SendAsync(new ArraySegment<byte>(Encoding.UTF8.GetBytes(text)), WebSocketMessageType.Text, true, CancellationToken.None).Wait();
			}
			catch (Exception) { }
		}

		static void Emit(Conn c, string ev, JObject data)
		{
			if (c != null)
				Send(c, "42" + new JArray(ev, data).ToString(Formatting.None));
		}

		// To the player and the matched one.
		static void EmitBoth(Conn c, string ev, JObject data)
		{
			Emit(c, ev, data);
			Emit(c.foe, ev, data);
		}

		async Task Io(HttpListenerContext ctx, bool pvp)
		{
			WebSocket ws = (await ctx.AcceptWebSocketAsync(null)).WebSocket;
			Conn c = new Conn { ws = ws, pvp = pvp };
			string sid = Guid.NewGuid().ToString("N");
			lock (conns)
				conns.Add(c);
			Send(c, "0" + new JObject { ["sid"] = sid, ["upgrades"] = new JArray(), ["pingInterval"] = 25000, ["pingTimeout"] = 20000, ["maxPayload"] = 1000000 }.ToString(Formatting.None));
			Timer ping = new Timer(_ => Send(c, "2"), null, 25000, 25000);
			byte[] buf = new byte[8192];
			StringBuilder msg = new StringBuilder();
			try
			{
				while (ws.State == WebSocketState.Open)
				{
					WebSocketReceiveResult r = await ws.ReceiveAsync(new ArraySegment<byte>(buf), CancellationToken.None);
					if (r.MessageType == WebSocketMessageType.Close)
						break;
					msg.Append(Encoding.UTF8.GetString(buf, 0, r.Count));
					if (!r.EndOfMessage)
						continue;
					string m = msg.ToString();
					msg.Clear();
					if (m.StartsWith("40"))
						Send(c, "40{\"sid\":\"" + sid + "\"}");
					else if (m == "2")
						Send(c, "3");
					else if (m.StartsWith("41"))
						break;
					else if (m.StartsWith("42"))
						try
						{
							JArray a = JArray.Parse(m.Substring(m.IndexOf('[')));
							JToken d = a.Count > 1 ? a[1] : null;
							JObject data = d as JObject ?? (d != null && d.Type == JTokenType.String ? JObject.Parse(decrypt((string)d)) : new JObject());
							lock (gate)
							{
								if (pvp)
									OnPvp(c, (string)a[0], data);
								else
									OnChat(c, (string)a[0], data);
							}
						}
						catch (Exception e) { Log("socket.io " + m + ": " + e.Message); }
				}
			}
			catch (Exception) { }
			ping.Dispose();
			lock (conns)
				conns.Remove(c);
			lock (gate)
			{
				c.searching = false;
				c.timer?.Dispose();
				if (c.foe != null)
				{
					Emit(c.foe, "other_disconnect", Ret(1));
					c.foe.timer?.Dispose();
					c.foe.foe = null;
				}
			}
			try { await ws.CloseAsync(WebSocketCloseStatus.NormalClosure, "", CancellationToken.None); } catch (Exception) { }
		}

		// Chat: the room is the sender's stored guild; g_chat_connect answers its last messages (newest first); guild_message goes to every client of that guild,
		// the sender included; a broadcast goes to every chat client.
		void OnChat(Conn c, string ev, JObject q)
		{
			JObject p = Player((long?)q["userID"] ?? -1);
			if (ev == "broadcast" && p != null)
			{
				List<Conn> all;
				lock (conns)
					all = conns.Where(o => !o.pvp).ToList();
				foreach (Conn o in all)
					Emit(o, ev, new JObject { ["userName"] = p["userName"], ["msgType"] = 1, ["time"] = Now, ["message"] = q["message"] });
				return;
			}
			JObject g = p == null ? null : GuildOf(p);
			if (g == null)
				return;
			c.guild = (string)g["guildName"];
			if (!chats.TryGetValue(c.guild, out List<JObject> list))
				chats[c.guild] = list = new List<JObject>();
			if (ev == "g_chat_connect")
				Emit(c, ev, new JObject { ["chat_list"] = new JArray(Enumerable.Reverse(list)) });
			else if (ev == "guild_message")
			{
				JObject m = new JObject { ["userName"] = p["userName"], ["guildClass"] = Member(g, p)["guildClass"], ["msgType"] = q["msgType"], ["time"] = Now, ["message"] = q["message"] };
				list.Add(m);
				if (list.Count > 100)
					list.RemoveAt(0);
				List<Conn> to;
				lock (conns)
					to = conns.Where(o => !o.pvp && o.guild == c.guild).ToList();
				foreach (Conn o in to)
					Emit(o, ev, m);
			}
		}

		// PvP: two searching players are matched; one searching alone is matched after a few seconds with a seed player (the stored player with a
		// PvP tank nearest in points), whose side the stand-in plays: ready at once, then a hit on its fish each second, its rod's damage each.
		// battle_ready from both starts the battle; fish_battle and pvp_echo are passed on; all fish caught or the time over ends it (battle_result).
		void OnPvp(Conn c, string ev, JObject q)
		{
			switch (ev)
			{
				case "pvp_connect": // 3 the PvP tank is empty
					c.user = Player((long?)q["userID"] ?? -1);
					Emit(c, ev, Ret(c.user == null ? 0 : TankOf(c.user).Count == 0 ? 3 : 1));
					break;
				case "search_user": // 5 the PvP tank is empty
					if (c.user == null || TankOf(c.user).Count == 0)
					{
						Emit(c, ev, Ret(5));
						break;
					}
					Conn foe;
					lock (conns)
						foe = conns.FirstOrDefault(o => o != c && o.pvp && o.searching && o.user != null);
					c.searching = foe == null;
					if (foe == null)
					{
						c.timer = new Timer(_ => { lock (gate) if (c.searching && c.foe == null) PlayedFoe(c); }, null, 3000, Timeout.Infinite);
						break;
					}
					foe.searching = false;
					foe.timer?.Dispose();
					foe.timer = null;
					c.foe = foe;
					foe.foe = c;
					Emit(c, ev, Match(foe.user));
					Emit(foe, ev, Match(c.user));
					break;
				case "search_cancel":
					c.searching = false;
					c.timer?.Dispose();
					c.timer = null;
					Emit(c, ev, Ret(1));
					break;
				case "battle_ready":
					c.ready = true;
					if (c.foe == null || !c.foe.ready)
					{
						Emit(c, ev, Ret(1));
						break;
					}
					c.fish = Fish(c.foe.user);
					c.foe.fish = Fish(c.user);
					foreach (Conn o in new[] { c, c.foe })
						Emit(o, ev, Ret(2, new JObject { ["battleFishData"] = new JArray(o.fish), ["otherBattleFishData"] = new JArray(o.foe.fish) }));
					break;
				case "start_battle": // the first one sets the room's end (and starts the seed player's play)
					if (c.foe == null)
						break;
					if (c.endTime == 0)
					{
						c.endTime = c.foe.endTime = Now + 180000;
						c.timer = new Timer(_ => { lock (gate) End(c); }, null, 180000, Timeout.Infinite);
						if (c.foe.ws == null)
							c.foe.timer = new Timer(_ => { lock (gate) PlayedTurn(c.foe); }, null, 1000, 1000);
					}
					Emit(c, ev, Ret(1, new JObject { ["endTime"] = c.endTime, ["fTime1"] = 3, ["fTime2"] = 3, ["fTime3"] = 3 }));
					break;
				case "fish_battle": // battleResult 1: the fish is caught
					int slot = (int?)q["slotNum"] ?? 0;
					JObject f = c.fish?.FirstOrDefault(x => (int)x["slotNum"] == slot);
					if (f == null || c.foe == null)
						break;
					bool caught = (int?)q["battleResult"] == 1;
					f["fishHP"] = caught ? 0 : Math.Max(0, (long)f["fishHP"] - ((long?)q["damage"] ?? 0));
					f["currentDamage"] = q["damage"];
					f["battleResult"] = q["battleResult"];
					f["battleTime"] = (double)f["battleTime"] + ((double?)q["battleTime"] ?? 0);
					if (caught)
						c.caught++;
					EmitBoth(c, ev, Ret(1, new JObject { ["userID"] = c.user?["userID"], ["slotNum"] = slot, ["remain_hp"] = f["fishHP"], ["battleResult"] = q["battleResult"], ["battleTime"] = q["battleTime"] }));
					if (c.caught == c.fish.Count)
						End(c);
					break;
				case "pvp_echo":
					JObject j = q["jsondata"] as JObject ?? new JObject();
					Emit(c.foe, ev, Ret(1, new JObject { ["slotNum"] = j["slotNum"], ["remain_hp"] = j["remain_hp"] }));
					break;
			}
		}

		List<JToken> TankOf(JObject u) { return u["pvp"]?["fish_list"]?.OrderBy(f => (int)f["slotNum"]).ToList() ?? new List<JToken>(); }

		// The seed player nearest in points with a PvP tank searches too.
		void PlayedFoe(Conn c)
		{
			long pts = (long)c.user["pvp"]["pvp_point"];
			JObject u = state["players"].Children<JObject>().Where(o => o != c.user && TankOf(o).Count > 0 && (string)o["socialID"] == "-1")
				.OrderBy(o => Math.Abs((long)o["pvp"]["pvp_point"] - pts)).FirstOrDefault();
			if (u == null)
				return;
			Conn bot = new Conn { pvp = true, user = u };
			OnPvp(bot, "search_user", Who(u));
			OnPvp(bot, "battle_ready", Who(u));
		}

		// A hit on the seed player's current fish, as its client would send it: pvp_echo, or fish_battle once the fish is caught. The hit is its equipped
		// rod's damage in PvP (EncInvenRod.Damage: the rod's strength at its build-up less the fish's, raised by the rod's PvP option).
		void PlayedTurn(Conn bot)
		{
			if (bot.foe == null || bot.fish == null)
				return;
			JObject f = bot.fish.FirstOrDefault(x => (long)x["fishHP"] > 0);
			if (f == null)
				return;
			JObject rod = Item((JObject)bot.user["inven"], "rod", (long)bot.user["info"]["onRodIDX"]);
			JToken rodRow = Row("rodData", "rodID", (long)rod["rodID"]), row = FishRow(f);
			double str = (double)rodRow["rodSTR"] + ((int)rod["rodBuildUpLV"] - 1) * (double)rodRow["buildUpSTR"];
			long hp = (long)f["fishHP"], hit = Math.Max(1, (long)((str - ((double?)row["fishSTR"] ?? 1)) * ((double)rod["pvpAddDMG"] + 100) / 100));
			if (hp > hit)
			{
				f["fishHP"] = hp - hit;
				OnPvp(bot, "pvp_echo", new JObject { ["jsondata"] = new JObject { ["slotNum"] = f["slotNum"], ["fish_id"] = f["fishID"], ["remain_hp"] = hp - hit } });
			}
			else // its time: a hit a second
				OnPvp(bot, "fish_battle", new JObject { ["slotNum"] = f["slotNum"], ["fish_id"] = f["fishID"], ["damage"] = hp, ["battleResult"] = 1,
					["battleTime"] = ((long)row["fishHP"] + hit - 1) / hit });
		}

		// The end: more fish caught wins (+10 points), fewer loses (-10, not below 0), as many is a draw; each stored player keeps the record, the log (9108),
		// one use less of each tank fish and the PvP event's battle count.
		void End(Conn c)
		{
			Conn foe = c.foe;
			if (foe == null)
				return;
			foreach (Conn o in new[] { c, foe })
			{
				o.timer?.Dispose();
				o.timer = null;
			}
			foreach (Conn o in new[] { c, foe })
			{
				JObject v = (JObject)o.user["pvp"], other = o.foe.user;
				int win = o.caught > o.foe.caught ? 1 : o.caught < o.foe.caught ? 0 : 2;
				long before = (long)v["pvp_point"], after = win == 1 ? before + 10 : win == 0 ? Math.Max(0, before - 10) : before;
				v["pvp_point"] = after;
				string count = win == 1 ? "wCount" : win == 0 ? "lCount" : "dCount";
				v[count] = ((int?)v[count] ?? 0) + 1;
				foreach (JToken t in TankOf(o.user))
					t["useCount"] = Math.Max(0, (int)t["useCount"] - 1);
				if (o.user["event"] != null) // the PvP event's count of battles
					o.user["event"]["pvpCount"] = (int)o.user["event"]["pvpCount"] + 1;
				v["log"] = new JObject
				{
					["battleResult"] = new JObject { ["userName"] = other["userName"], ["socialID"] = other["socialID"], ["socialIDX"] = other["socialIDX"], ["socialType"] = other["socialType"],
						["profileType"] = other["info"]["profileType"], ["pictureID"] = other["info"]["pictureID"] },
					["battleUserInfo"] = new JObject { ["winFlag"] = win, ["myBattleSlot"] = o.caught, ["otherBattleSlot"] = o.foe.caught, ["getPoint"] = after - before,
						["myBattleTime"] = (int)o.fish.Sum(x => (double)x["battleTime"]), ["otherBattleTime"] = (int)o.foe.fish.Sum(x => (double)x["battleTime"]) },
					["myFishBattleLog"] = Log(o.fish), ["otherFishBattleLog"] = Log(o.foe.fish),
				};
			}
			foreach (Conn o in new[] { c, foe })
				Best(o.user);
			Save();
			EmitBoth(c, "battle_result", Ret(1));
			c.foe = foe.foe = null;
		}

		static JArray Log(List<JObject> fish)
		{
			return new JArray(fish.Select(x => new JObject { ["slotNum"] = x["slotNum"], ["fishID"] = x["fishID"], ["fishHP"] = x["fishHP"], ["fishWeight"] = x["fishWeight"],
				["currentDamage"] = x["currentDamage"] ?? 0, ["battleResult"] = x["battleResult"] ?? 0, ["battleTime"] = (int)(double)x["battleTime"] }));
		}

		static JObject Match(JObject u)
		{
			return Ret(1, new JObject
			{
				["bUserID"] = u["userID"], ["bUserSocialIndex"] = u["socialIDX"], ["bUserSocialType"] = u["socialType"], ["bUserNick"] = u["userName"],
				["bUserLV"] = u["info"]["userLV"], ["bUserTankWe"] = u["pvp"]["pvp_fish_tank_we"], ["bUserPoint"] = u["pvp"]["pvp_point"],
				["bUserProfileType"] = u["info"]["profileType"], ["bUserPictureID"] = u["info"]["pictureID"], ["bUserLicenseID"] = u["info"]["licenseID"],
			});
		}

		JToken FishRow(JToken f) { return state["answers"]["1100"]["fishData"].FirstOrDefault(x => (uint)x["fishID"] == (uint)f["fishID"]) ?? new JObject { ["fishHP"] = 1000 }; }

		// The three fish of a player's PvP tank to fight (a tank of fewer fills its slots with its fish again), their HP from the game data.
		List<JObject> Fish(JObject owner)
		{
			List<JToken> tank = TankOf(owner);
			return Enumerable.Range(0, 3).Select(i =>
			{
				JToken t = tank[i % tank.Count], row = FishRow(t);
				return new JObject
				{
					["slotNum"] = i, ["fishID"] = t["fishID"], ["fishRare"] = t["rare"], ["fishRatio"] = 1, ["fishHP"] = row["fishHP"], ["fishWeight"] = t["weight"],
					["fishStr"] = row["fishSTR"] ?? 1, ["fishPrice"] = row["fishPrice"] ?? 0, ["fishExp"] = row["fishEXP"] ?? 0, ["fishStar"] = t["star"], ["battleTime"] = 0.0,
				};
			}).ToList();
		}
	}
}
