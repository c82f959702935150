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
			public WebSocket ws;
			public bool pvp;
			public string guild;
			public JObject user;	// PvP: the player (from the header)
			public Conn foe;	// PvP: the matched player
			public bool searching, ready;
			public List<JObject> fish;	// PvP: the fish this player fights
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
				if (c.foe != null)
				{
					Emit(c.foe, "other_disconnect", Ret(1));
					c.foe.foe = null;
				}
			try { await ws.CloseAsync(WebSocketCloseStatus.NormalClosure, "", CancellationToken.None); } catch (Exception) { }
		}

		// Chat: the room is the sender's stored guild; g_chat_connect answers its last messages (newest first); guild_message goes to every client of that guild, the sender included.
		void OnChat(Conn c, string ev, JObject q)
		{
			JObject p = Player((long?)q["userID"] ?? -1);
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

		// PvP: two searching players are matched; battle_ready from both starts the battle; fish_battle and pvp_echo are passed on.
		void OnPvp(Conn c, string ev, JObject q)
		{
			switch (ev)
			{
				case "pvp_connect":
					c.user = Player((long?)q["userID"] ?? -1);
					Emit(c, ev, Ret(c.user == null ? 0 : 1));
					break;
				case "search_user":
					Conn foe;
					lock (conns)
						foe = conns.FirstOrDefault(o => o != c && o.pvp && o.searching && o.user != null);
					c.searching = foe == null;
					if (foe == null || c.user == null)
						break;
					foe.searching = false;
					c.foe = foe;
					foe.foe = c;
					Emit(c, ev, Match(foe.user));
					Emit(foe, ev, Match(c.user));
					break;
				case "search_cancel":
					c.searching = false;
					Emit(c, ev, Ret(1));
					break;
				case "battle_ready":
					c.ready = true;
					if (c.foe == null || !c.foe.ready)
					{
						Emit(c, ev, Ret(1));
						break;
					}
					c.fish = Fish();
					c.foe.fish = Fish();
					foreach (Conn o in new[] { c, c.foe })
						Emit(o, ev, Ret(2, new JObject { ["battleFishData"] = new JArray(o.fish), ["otherBattleFishData"] = new JArray(o.foe.fish) }));
					break;
				case "start_battle":
					EmitBoth(c, ev, Ret(1, new JObject { ["endTime"] = Now + 180000, ["fTime1"] = 3, ["fTime2"] = 3, ["fTime3"] = 3 }));
					break;
				case "fish_battle":
					int slot = (int?)q["slotNum"] ?? 0;
					JObject f = c.fish?.FirstOrDefault(x => (int)x["slotNum"] == slot);
					long hp = f == null ? 0 : Math.Max(0, (long)f["fishHP"] - ((long?)q["damage"] ?? 0));
					if (f != null)
						f["fishHP"] = hp;
					EmitBoth(c, ev, Ret(1, new JObject { ["userID"] = c.user?["userID"], ["slotNum"] = slot, ["remain_hp"] = hp, ["battleResult"] = q["battleResult"], ["battleTime"] = q["battleTime"] }));
					if (c.fish != null && c.fish.All(x => (long)x["fishHP"] == 0))
						EmitBoth(c, "battle_result", Ret(1));
					break;
				case "pvp_echo":
					JObject j = q["jsondata"] as JObject ?? new JObject();
					Emit(c.foe, ev, Ret(1, new JObject { ["slotNum"] = j["slotNum"], ["remain_hp"] = j["remain_hp"] }));
					break;
			}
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

		// Three fish of the game data to fight.
		List<JObject> Fish()
		{
			return state["answers"]["1100"]["fishData"].Take(3).Select((x, i) => new JObject
			{
				["slotNum"] = i, ["fishID"] = x["fishID"], ["fishRare"] = 0, ["fishRatio"] = 1, ["fishHP"] = x["fishHP"], ["fishWeight"] = 1.0,
				["fishStr"] = 1.0, ["fishPrice"] = 10, ["fishExp"] = 10, ["fishStar"] = 1, ["battleTime"] = 0,
			}).ToList();
		}
	}
}
