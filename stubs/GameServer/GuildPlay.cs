// Guild play handlers (9218-9236 but 9220, 9234): upgrades of the guild, its spots, gacha and buffs paid in gold or jewels (guild coins earned),
// buffs used for guild coins, the guild gacha, the guild fishery, bosses and boss coins, the guild attendance. Kept in the stored guild
// ("buff3EndTime", "bosses", ...) and the player's "guild" ("guildCoin", "upgradeCount", "bossCoin", "attDay", ...); rules in the seed's "guildPlay".
using System;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public partial class Server
	{
		JObject PlayRules { get { return (JObject)state["guildPlay"]; } }
		static string Day(int add) { return DateTime.UtcNow.Date.AddDays(add).ToString("yyyyMMdd"); }
		static long NextDay { get { return new DateTimeOffset(DateTime.UtcNow.Date.AddDays(1)).ToUnixTimeMilliseconds(); } }

		// Today's upgrades left (so many a day, again from the next day's start, guildUpgradeCountResetTime).
		long UpgradesLeft(JObject gp)
		{
			if ((string)gp["upgradeDay"] != Day(0))
			{
				gp["upgradeCount"] = PlayRules["upgradesADay"];
				gp["upgradeDay"] = Day(0);
			}
			return (long)gp["upgradeCount"];
		}

		// The level, exp and next exp of the guild (type 0) or of one of its buffs.
		JObject Level(JObject g, int type)
		{
			return type == 0 ? new JObject { ["lv"] = g["guildLv"], ["exp"] = g["guildExp"] }
				: new JObject { ["lv"] = g["buff_list"].First(b => (int)b["bType"] == type)["bLv"], ["exp"] = g["buff_list"].First(b => (int)b["bType"] == type)["bExp"] };
		}

		// The player's guild state fields of this job, put into the answer of 9200.
		JObject PlayState(JObject p, JObject g)
		{
			JObject gp = GuildPart(p);
			JObject a = new JObject { ["guildCoin"] = gp["guildCoin"], ["guildUpgradeCount"] = UpgradesLeft(gp), ["guildUpgradeCountResetTime"] = NextDay };
			foreach (int t in new[] { 3, 4 })
			{
				a["buff" + t + "Lv"] = g?["buff" + t + "Lv"] ?? 0;
				a["buff" + t + "EndTime"] = g?["buff" + t + "EndTime"] ?? 0;
				a["buff" + t + "WaitTime"] = g?["buff" + t + "WaitTime"] ?? 0;
			}
			return a;
		}

		partial void GuildPlay(int num, JObject p, JObject q, ref JObject a)
		{
			if (num == 9200 && p != null && a != null)
				a.Merge(PlayState(p, GuildOf(p)));
			if (num < 9218 || num > 9236 || num == 9220 || num == 9234)
				return;
			if (p == null)
			{
				a = Ret(99);
				return;
			}
			JObject info = (JObject)p["info"], gp = GuildPart(p), g = GuildOf(p);
			if (g == null)
			{
				a = Ret(2);
				return;
			}
			switch (num)
			{
				case 9218: // use the gold (skillNum 3) or experience (4) buff for guild coins: 2 running or waiting already (its times answered), 3 too few guild coins
				{
					int t = (int)q["skillNum"];
					string k = "buff" + t;
					long charge = (long)PlayRules["buffCharge"];
					if ((long?)g[k + "WaitTime"] > Now)
						a = Ret(2);
					else if ((long)gp["guildCoin"] < charge)
						a = Ret(3);
					else
					{
						JToken row = LevelRow(t, (int)Level(g, t)["lv"]);
						gp["guildCoin"] = (long)gp["guildCoin"] - charge;
						g[k + "Lv"] = row["lv"];
						g[k + "EndTime"] = Now + (long)row["skillTime"] * 1000;
						g[k + "WaitTime"] = (long)g[k + "EndTime"] + (long)row["waitTime"] * 1000;
						dirty = true;
						a = Ret(1);
					}
					a.Merge(new JObject { ["buffLv"] = g[k + "Lv"], ["endTime"] = g[k + "EndTime"], ["waitTime"] = g[k + "WaitTime"], ["guildCoin"] = gp["guildCoin"] });
					break;
				}
				case 9236: // the guild gacha: its level, price and items; 2 not opened (level 0)
				{
					int lv = (int)Level(g, 2)["lv"];
					a = lv == 0 ? Ret(2) : Ret(1, new JObject { ["buff_lv"] = lv, ["gachaPrice"] = LevelRow(2, lv)["price"], ["item_list"] = PlayRules["gachaItems"] });
					break;
				}
				case 9221: // draw the guild gacha for guild coins (clientGLv the level the client shows): 2 too few guild coins, 3 not opened, 4 the level changed;
					// an item that does not fit the inventory is mailed (invenIDX 0)
				{
					int lv = (int)Level(g, 2)["lv"];
					long price = lv == 0 ? 0 : (long)LevelRow(2, lv)["price"];
					if (lv == 0)
						a = Ret(3);
					else if ((int?)q["clientGLv"] != lv)
						a = Ret(4);
					else if ((long)gp["guildCoin"] < price)
						a = Ret(2);
					else
					{
						JArray items = (JArray)PlayRules["gachaItems"];
						double roll = shopRandom.NextDouble() * items.Sum(i => (double)i["itemRatio"]);
						JToken item = items.First(i => (roll -= (double)i["itemRatio"]) < 0 || i == items.Last);
						long amount = (long)item["itemCount"] + shopRandom.Next(0, (int)item["randCount"] + 1);
						JObject got = Give(p, (int)item["sortID"], (uint)item["itemID"], amount) ?? Mail(p, (int)item["sortID"], (uint)item["itemID"], amount);
						gp["guildCoin"] = (long)gp["guildCoin"] - price;
						dirty = true;
						a = Ret(1, new JObject { ["guildCoin"] = gp["guildCoin"], ["invenIDX"] = got["invenIDX"], ["sortID"] = got["sortID"], ["itemID"] = got["itemID"],
							["amount"] = amount, ["opType1"] = 0, ["opValue1"] = 0, ["opType2"] = 0, ["opValue2"] = 0, ["opType3"] = 0, ["opValue3"] = 0 });
					}
					break;
				}
				case 9231: // the guild attendance: the player's last day and rewards taken today, the guild's count of today and yesterday
				{
					string day = Day(0), yesterday = Day(-1);
					JObject att = (JObject)(g["attend"] ?? (g["attend"] = new JObject()));
					a = Ret(1, new JObject { ["my_att_day"] = gp["attDay"] ?? "", ["my_att_get_count"] = (string)gp["attRewardDay"] == day ? gp["attGot"] : 0,
						["guild_att_list"] = new JArray(new[] { day, yesterday }.Where(d => att[d] != null).Select(d => new JObject {
							["attendDay"] = d, ["atCount"] = att[d].Count(), ["allCount"] = g["members"].Count() })) });
					break;
				}
				case 9232: // attend today (energy given): 3 attended today already
				{
					string day = Day(0);
					if ((string)gp["attDay"] == day)
						a = Ret(3);
					else
					{
						JObject att = (JObject)(g["attend"] ?? (g["attend"] = new JObject()));
						foreach (JProperty old in att.Properties().Where(d => d.Name != day && d.Name != Day(-1)).ToList())
							old.Remove();
						if (att[day] == null)
							att[day] = new JArray();
						((JArray)att[day]).Add(p["userID"]);
						gp["attDay"] = day;
						Pay(info, 3, -(long)PlayRules["attendEnergy"]);
						dirty = true;
						a = Ret(1);
					}
					break;
				}
				case 9233: // the rewards of today's attendance count (guild_att_reward_list), each once a day, mailed: 3 none due
				{
					string day = Day(0);
					int got = (string)gp["attRewardDay"] == day ? (int)gp["attGot"] : 0;
					int count = g["attend"]?[day]?.Count() ?? 0;
					JToken[] due = state["answers"]["9200"]["guild_att_reward_list"].Skip(got).TakeWhile(r => (int)r["attCount"] <= count).ToArray();
					if (due.Length == 0)
						a = Ret(3);
					else
					{
						foreach (JToken r in due)
							SendLetter(p, "Guild attendance", "The guild attendance reward.", (int)r["sortID"], 0, (long)r["getAmount"]);
						gp["attRewardDay"] = day;
						gp["attGot"] = got + due.Length;
						dirty = true;
						a = Ret(1);
					}
					break;
				}
				case 9219: // upgrade the guild (upType 0), its spots (1), gacha (2) or a buff (3, 4) for gold (sortID 1) or jewels (2), guild coins earned:
					// 2 no upgrades left today or at the top level, 3 too little gold or jewels
				{
					int t = (int)q["upType"];
					JToken cost = state["answers"]["9200"]["upgrade_cost"].FirstOrDefault(c => (int)c["sortID"] == (int?)q["sortID"]);
					JObject lv = Level(g, t);
					int top = (int)state["answers"]["9220"][LevelTables[t]].Last["lv"];
					if (cost == null || UpgradesLeft(gp) == 0 || (int)lv["lv"] >= top)
						a = Ret(2);
					else if (!Pay(info, (int)cost["sortID"], (long)cost["useAmount"]))
						a = Ret(3);
					else
					{
						int l = (int)lv["lv"];
						long exp = (long)lv["exp"] + (long)cost["realValue"];
						while (l < top && exp >= (long)LevelRow(t, l)["nextExp"])
							exp -= (long)LevelRow(t, l++)["nextExp"];
						if (t == 0)
						{
							g["guildLv"] = l;
							g["guildExp"] = exp;
						}
						else
						{
							JToken b = g["buff_list"].First(x => (int)x["bType"] == t);
							b["bLv"] = l;
							b["bExp"] = exp;
						}
						gp["guildCoin"] = (long)gp["guildCoin"] + (long)cost["getGuildCoin"];
						JToken me = Member(g, p);
						me["guildWeekCoin"] = (long)me["guildWeekCoin"] + (long)cost["getGuildCoin"];
						gp["upgradeCount"] = UpgradesLeft(gp) - 1;
						dirty = true;
						a = Ret(1, new JObject { ["buffLv"] = l, ["buffExp"] = exp, ["buffNextExp"] = LevelRow(t, l)["nextExp"] });
					}
					a.Merge(Wallet(info));
					a.Merge(new JObject { ["guildCoin"] = gp["guildCoin"], ["guildUpgradeCount"] = UpgradesLeft(gp), ["guildUpgradeCountResetTime"] = NextDay });
					break;
				}
			}
		}
	}
}
