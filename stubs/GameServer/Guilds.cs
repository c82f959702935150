// Guild handlers (9200-9217, 9234): the stored guild list ("guilds": name, emblem, greeting, options, level and buffs with their exp, guild coins,
// members with grades 1 master, 2 sub-master, 3, 4 member, join requests) and each player's "guild" (guild coins, rejoin wait, invites).
using System;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public partial class Server
	{
		static readonly string[] LevelTables = { "guild_level_info", "spot_level_info", "gacha_level_info", "skill_level_info", "skill_level_info" };

		JArray GuildList { get { return (JArray)state["guilds"]; } }
		JObject GuildNamed(string n) { return GuildList.Children<JObject>().FirstOrDefault(g => (string)g["guildName"] == n); }
		JObject GuildOf(JObject p) { return GuildList.Children<JObject>().FirstOrDefault(g => Member(g, p) != null); }
		JObject Asking(JObject p) { return GuildList.Children<JObject>().FirstOrDefault(g => g["requests"].Any(r => (long)r == (long)p["userID"])); }
		JObject PlayerNamed(string n) { return state["players"].Children<JObject>().FirstOrDefault(o => (string)o["userName"] == n); }
		static JObject Member(JObject g, JObject p) { return p == null ? null : g["members"].Children<JObject>().FirstOrDefault(m => (long)m["userID"] == (long)p["userID"]); }
		static int Grade(JObject m) { return m == null ? 99 : (int)m["guildClass"]; }

		static JObject GuildPart(JObject p)
		{
			if (p["guild"] == null)
				p["guild"] = new JObject { ["guildCoin"] = 0 };
			JObject gp = (JObject)p["guild"];
			if (gp["invites"] == null)
				gp["invites"] = new JArray();
			return gp;
		}

		// The row of a level table (9220) for a buff type (0 the guild's own level) and level.
		JToken LevelRow(int type, int lv)
		{
			JToken rows = state["answers"]["9220"][LevelTables[type]];
			return rows.FirstOrDefault(r => (int)r["lv"] == lv) ?? rows.Last;
		}

		bool Full(JObject g) { return g["members"].Count() >= (int)LevelRow(0, (int)g["guildLv"])["guildMember"]; }

		JObject Setup(JObject g)
		{
			JObject master = Player((long)g["members"].First(m => (int)m["guildClass"] == 1)["userID"]);
			JArray buffs = new JArray(g["buff_list"].Select(b => new JObject { ["bType"] = b["bType"], ["bLv"] = b["bLv"], ["bExp"] = b["bExp"],
				["bNextExp"] = LevelRow((int)b["bType"], (int)b["bLv"])["nextExp"] }));
			return new JObject { ["guildInfo"] = new JObject {
				["guildName"] = g["guildName"], ["guildMaster"] = master["userName"], ["masterIndex"] = master["userID"], ["guildExp"] = g["guildExp"],
				["guildNextExp"] = LevelRow(0, (int)g["guildLv"])["nextExp"], ["guildLv"] = g["guildLv"], ["limitLv"] = g["limitLv"], ["guildAmblem"] = g["guildAmblem"],
				["openState"] = g["openState"], ["guildMember"] = g["members"].Count(), ["maxGuildMember"] = LevelRow(0, (int)g["guildLv"])["guildMember"],
				["guild_message"] = g["guild_message"], ["buff_list"] = buffs } };
		}

		JObject Listed(JObject g, long delTime = 0)
		{
			return new JObject { ["guildName"] = g["guildName"], ["openState"] = g["openState"], ["guildMaster"] = Setup(g)["guildInfo"]["guildMaster"],
				["guildAmblem"] = g["guildAmblem"], ["delTime"] = delTime };
		}

		static JObject UserCard(JObject u, JObject more = null)
		{
			JObject i = (JObject)u["info"];
			JObject a = new JObject { ["userName"] = u["userName"], ["userLV"] = i["userLV"], ["licenseID"] = i["licenseID"], ["socialType"] = u["socialType"],
				["socialIDX"] = u["socialIDX"], ["profileType"] = i["profileType"], ["pictureID"] = i["pictureID"] };
			if (more != null)
				a.Merge(more);
			return a;
		}

		JObject MemberCard(JToken m)
		{
			return UserCard(Player((long)m["userID"]), new JObject { ["guildClass"] = m["guildClass"], ["guildWeekCoin"] = m["guildWeekCoin"], ["countryCode"] = state["countryCode"] });
		}

		void Join(JObject g, JObject p)
		{
			((JArray)g["members"]).Add(new JObject { ["userID"] = p["userID"], ["guildClass"] = 4, ["guildWeekCoin"] = 0 });
			foreach (JObject o in GuildList.Children<JObject>())
				o["requests"] = new JArray(o["requests"].Where(r => (long)r != (long)p["userID"]));
			JObject gp = GuildPart(p);
			gp["invites"] = new JArray(gp["invites"].Where(v => (string)v["guildName"] != (string)g["guildName"]));
		}

		void Leave(JObject g, JObject p)
		{
			g["members"] = new JArray(g["members"].Where(m => (long)m["userID"] != (long)p["userID"]));
			if (!g["members"].Any())
				g.Remove();
			GuildPart(p)["blackTime"] = Now + (long)state["guildRules"]["rejoinWait"];
		}

		partial void Guilds(int num, JObject p, JObject q, ref JObject a)
		{
			if (num < 9200 || num > 9217 && num != 9234)
				return;
			if (p == null)
			{
				a = Ret(99);
				return;
			}
			JObject info = (JObject)p["info"], gp = GuildPart(p), g = GuildOf(p), me = g == null ? null : Member(g, p);
			string name = (string)q["guildName"];
			JObject named = name == null ? null : GuildNamed(name);
			switch (num)
			{
				case 9200: // the player's guild state: 1 no guild (waitCount 1 while asking to join one), 2 in a guild
					a = Ret(g == null ? 1 : 2, (JObject)state["answers"]["9200"]);
					a.Merge(new JObject { ["guildCoin"] = gp["guildCoin"], ["blackTime"] = gp["blackTime"] ?? 0, ["myGuild"] = g?["guildName"] ?? "",
						["greeting"] = g?["guild_message"] ?? "", ["sendMSGTime"] = g?["sendMSGTime"] ?? "", ["waitCount"] = Asking(p) != null ? 1 : 0,
						["inviteCount"] = gp["invites"].Count(v => (long)v["delTime"] > Now) });
					break;
				case 9201: // recommended guilds (guildName "0") or those whose name holds the text: 2 none found
					JObject[] found = GuildList.Children<JObject>().Where(o => o != g && (name == "0" || ((string)o["guildName"]).IndexOf(name ?? "", StringComparison.OrdinalIgnoreCase) >= 0)).ToArray();
					a = Ret(found.Length > 0 || name == "0" ? 1 : 2, new JObject { ["nextTime"] = 0, ["guildList"] = new JArray(found.Select(o => Listed(o))) });
					break;
				case 9202: // a guild's details: 2 no such guild
					a = named == null ? Ret(2) : Ret(1, Setup(named));
					break;
				case 9203: // a guild's members
					a = named == null ? Ret(2) : Ret(1, new JObject { ["guild_member_list"] = new JArray(named["members"].Select(MemberCard)) });
					break;
				case 9204: // the guild the player asked to join: 2 none
					JObject asked = Asking(p);
					a = asked == null ? Ret(2) : Ret(1, Setup(asked));
					break;
				case 9205: // ask to join: 1 joined an open guild at once, 2 the request waits for the master's confirm (one at a time; a new one replaces it);
					// 3 below its level, 4 left a guild lately, 5 full; 6 (no message) no such or a private guild, or in a guild already
					if (named == null || (int)named["openState"] == 0 || g != null)
						a = Ret(6);
					else if ((int)info["userLV"] < (int)named["limitLv"])
						a = Ret(3);
					else if ((long?)gp["blackTime"] > Now)
						a = Ret(4);
					else if (Full(named))
						a = Ret(5);
					else
					{
						bool open = (int)named["openState"] == 1;
						if (open)
							Join(named, p);
						else
						{
							Asking(p)?["requests"].FirstOrDefault(r => (long)r == (long)p["userID"]).Remove();
							((JArray)named["requests"]).Add(p["userID"]);
						}
						dirty = true;
						a = Ret(open ? 1 : 2);
					}
					break;
				case 9206: // the player's invites: 2 none
					JArray invites = new JArray(gp["invites"].Where(v => (long)v["delTime"] > Now && GuildNamed((string)v["guildName"]) != null)
						.Select(v => Listed(GuildNamed((string)v["guildName"]), (long)v["delTime"])));
					a = invites.Count == 0 ? Ret(2) : Ret(1, new JObject { ["guild_list"] = invites });
					break;
				case 9207: // accept (acceptFlag 1) or refuse an invite: 4 no such invite, guild gone or full, in a guild, or left a guild lately
					JToken invite = gp["invites"].FirstOrDefault(v => (string)v["guildName"] == name && (long)v["delTime"] > Now);
					if (invite == null || named == null)
						a = Ret(4);
					else if ((int?)q["acceptFlag"] != 1)
					{
						invite.Remove();
						dirty = true;
						a = Ret(1);
					}
					else if (g != null || (long?)gp["blackTime"] > Now || Full(named))
						a = Ret(4);
					else
					{
						Join(named, p);
						dirty = true;
						a = Ret(1);
					}
					break;
				case 9208: // make a guild, its price paid: 2 name empty or taken, 3 in a guild already, 4 not enough gold
					if (g != null)
						a = Ret(3);
					else if (string.IsNullOrEmpty(name) || named != null)
						a = Ret(2);
					else if (!Pay(info, 1, (long)state["guildRules"]["makePrice"]))
						a = Ret(4, Wallet(info));
					else
					{
						JObject made = (JObject)state["guildRules"]["newGuild"].DeepClone();
						made["guildName"] = name;
						made["guildAmblem"] = q["guildAmblem"];
						made["openState"] = q["openState"];
						made["limitLv"] = q["limitLv"];
						made["members"] = new JArray(new JObject { ["userID"] = p["userID"], ["guildClass"] = 1, ["guildWeekCoin"] = 0 });
						GuildList.Add(made);
						foreach (JObject o in GuildList.Children<JObject>())
							o["requests"] = new JArray(o["requests"].Where(r => (long)r != (long)p["userID"]));
						dirty = true;
						a = Ret(1, Wallet(info));
					}
					break;
				case 9209: // guild name check: 2 taken
					a = Ret(string.IsNullOrEmpty(name) || named != null ? 2 : 1);
					break;
				case 9210: // guild settings by master or sub-master (setType 1 emblem, 2 greeting, 3 level limit, 4 join option): 2 no right
					if (named == null || named != g || Grade(me) > 2)
						a = Ret(2);
					else
					{
						string[] keys = { null, "guildAmblem", "guild_message", "limitLv", "openState" };
						int t = (int)q["setType"];
						string v = (string)q["setValue"];
						g[keys[t]] = t == 2 ? v : int.Parse(v);
						dirty = true;
						a = Ret(1);
					}
					break;
				case 9211: // a letter to all members, by master or sub-master once a day: 2 no right, 3 sent today
					if (named == null || named != g || Grade(me) > 2)
						a = Ret(2);
					else if ((string)g["sendMSGTime"] == (string)q["today"])
						a = Ret(3);
					else
					{
						foreach (JToken m in g["members"])
						{
							JObject mail = (JObject)Player((long)m["userID"])["mail"];
							JArray letters = (JArray)mail["letterData"];
							letters.Add(new JObject { ["letterIDX"] = letters.Select(l => (long)l["letterIDX"]).DefaultIfEmpty(0).Max() + 1, ["letterType"] = 1,
								["checkRead"] = 0, ["title"] = q["title"], ["document"] = q["message"], ["shortCut"] = "", ["deleteTime"] = Now + 30L * 86400000 });
						}
						g["sendMSGTime"] = q["today"];
						dirty = true;
						a = Ret(1);
					}
					break;
				case 9212: // a member's grade changed, or put out (chClass 0), by a higher grade: 2 no right. The master hands the mastership over, taking the member's grade.
					JObject target = PlayerNamed((string)q["chUserName"]);
					JObject tm = g == null || target == null || target == p ? null : Member(g, target);
					int ch = (int)q["chClass"];
					if (tm == null || Grade(me) >= Grade(tm) || ch < 0 || ch > 4 || ch == 0 && Grade(me) > 2 || ch > 0 && ch <= Grade(me) && !(ch == 1 && Grade(me) == 1))
						a = Ret(2);
					else
					{
						if (ch == 0)
							Leave(g, target);
						else
						{
							if (ch == 1)
								me["guildClass"] = tm["guildClass"];
							tm["guildClass"] = ch;
						}
						dirty = true;
						a = Ret(1);
					}
					break;
				case 9213: // leave the guild: 2 the master while there are other members (the last one's leaving ends the guild)
					if (g == null || Grade(me) == 1 && g["members"].Count() > 1)
						a = Ret(2);
					else
					{
						Leave(g, p);
						dirty = true;
						a = Ret(1);
					}
					break;
				case 9214: // find a player to invite: 4 no right, 2 not found, 3 in a guild
				case 9215: // invite the player: the same, and 5 the guild full
					JObject invited = PlayerNamed((string)q["inviteUserName"]);
					if (g == null || Grade(me) > 2)
						a = Ret(4);
					else if (invited == null || invited == p)
						a = Ret(2);
					else if (GuildOf(invited) != null)
						a = Ret(3);
					else if (num == 9214)
						a = Ret(1, UserCard(invited));
					else if (Full(g))
						a = Ret(5);
					else
					{
						JArray list = (JArray)GuildPart(invited)["invites"];
						foreach (JToken old in list.Where(v => (string)v["guildName"] == (string)g["guildName"]).ToList())
							old.Remove();
						list.Add(new JObject { ["guildName"] = g["guildName"], ["delTime"] = Now + (long)state["guildRules"]["inviteTime"] });
						dirty = true;
						a = Ret(1);
					}
					break;
				case 9216: // the join requests to the player's guild: 2 none
					a = g == null || !g["requests"].Any() ? Ret(2) : Ret(1, new JObject { ["list"] = new JArray(g["requests"].Select(r =>
						MemberCard(new JObject { ["userID"] = r, ["guildClass"] = 4, ["guildWeekCoin"] = 0 }))) });
					break;
				case 9217: // accept (jType 1) or refuse a join request by master or sub-master: 2 no right, 3 no such request or in a guild now, 4 full
					JObject joiner = PlayerNamed((string)q["joinUserName"]);
					if (g == null || Grade(me) > 2)
						a = Ret(2);
					else if (joiner == null || !g["requests"].Any(r => (long)r == (long)joiner["userID"]))
						a = Ret(3);
					else if ((int)q["jType"] != 1)
					{
						g["requests"] = new JArray(g["requests"].Where(r => (long)r != (long)joiner["userID"]));
						dirty = true;
						a = Ret(1);
					}
					else if (GuildOf(joiner) != null)
					{
						g["requests"] = new JArray(g["requests"].Where(r => (long)r != (long)joiner["userID"]));
						dirty = true;
						a = Ret(3);
					}
					else if (Full(g))
						a = Ret(4);
					else
					{
						Join(g, joiner);
						dirty = true;
						a = Ret(1);
					}
					break;
				case 9234: // cancel the player's join request: 2 none
					JObject asking = Asking(p);
					if (asking == null)
						a = Ret(2);
					else
					{
						asking["requests"] = new JArray(asking["requests"].Where(r => (long)r != (long)p["userID"]));
						dirty = true;
						a = Ret(1);
					}
					break;
			}
		}
	}
}
