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

		// Today's guild fishery entries left (so many a day).
		long SpotsLeft(JObject gp)
		{
			if ((string)gp["spotDay"] != Day(0))
			{
				gp["spotsLeft"] = PlayRules["spotsADay"];
				gp["spotDay"] = Day(0);
			}
			return (long)gp["spotsLeft"];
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
			JObject a = new JObject { ["guildCoin"] = gp["guildCoin"], ["guildUpgradeCount"] = UpgradesLeft(gp), ["guildUpgradeCountResetTime"] = NextDay, ["guildSpotCount"] = SpotsLeft(gp) };
			foreach (int t in new[] { 3, 4 })
			{
				a["buff" + t + "Lv"] = g?["buff" + t + "Lv"] ?? 0;
				a["buff" + t + "EndTime"] = g?["buff" + t + "EndTime"] ?? 0;
				a["buff" + t + "WaitTime"] = g?["buff" + t + "WaitTime"] ?? 0;
			}
			return a;
		}

		// The guild's bosses: ended (caught, or its time over) ones get their rewards once: the finder's, each fighter's, the top damage's.
		JArray Bosses(JObject g)
		{
			JArray bosses = (JArray)(g["bosses"] ?? (g["bosses"] = new JArray()));
			JObject r = (JObject)PlayRules["bossRewards"];
			foreach (JObject b in bosses.Children<JObject>().Where(b => b["rewards"] == null && ((int)b["battleEnd"] == 1 || (long)b["battleEndTime"] <= Now)))
			{
				JArray rewards = new JArray();
				void Add(JToken id, long amount)
				{
					JToken have = rewards.FirstOrDefault(x => (long)x["userID"] == (long)id);
					if (have == null)
						rewards.Add(new JObject { ["userID"] = id, ["amount"] = amount, ["taken"] = 0 });
					else
						have["amount"] = (long)have["amount"] + amount;
				}
				Add(b["finder"], (long)r["finder"]);
				foreach (JToken f in b["fights"])
					Add(f["userID"], (long)r["tryer"]);
				JToken top = b["fights"].OrderByDescending(f => (long)f["damage"]).FirstOrDefault();
				if (top != null)
					Add(top["userID"], (long)r["maxDealer"]);
				b["rewards"] = rewards;
				b["rewardENDTime"] = Now + (long)PlayRules["bossRewardTime"];
				dirty = true;
			}
			return bosses;
		}

		// A boss as BossBattleInfo, with the player's reward as its amount.
		JObject BossInfo(JObject b, JObject p)
		{
			JObject a = new JObject { ["bossIDX"] = b["bossIDX"], ["areaID"] = b["areaID"], ["fishID"] = b["fishID"], ["fishHP"] = b["fishHP"], ["fishHPMax"] = b["fishHPMax"],
				["userName"] = Player((long)b["finder"])?["userName"] ?? "", ["battleEnd"] = b["battleEnd"], ["battleEndTime"] = b["battleEndTime"],
				["battleUserEnd"] = (long)b["fighter"] == (long)p["userID"] ? 0 : b["battleUserEnd"], ["rewardENDTime"] = b["rewardENDTime"] ?? 0 };
			a["amount"] = b["rewards"]?.FirstOrDefault(x => (long)x["userID"] == (long)p["userID"])?["amount"] ?? 0;
			return a;
		}

		// The player's untaken reward of an ended boss, or null.
		static JToken BossReward(JObject b, JObject p)
		{
			return b["rewards"]?.FirstOrDefault(x => (long)x["userID"] == (long)p["userID"] && (int)x["taken"] == 0 && (long)b["rewardENDTime"] > Now);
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
				case 9226: // the bosses that appeared (until their time ends): 2 none
				{
					JObject[] list = Bosses(g).Children<JObject>().Where(b => (long)b["battleEndTime"] > Now).ToArray();
					a = list.Length == 0 ? Ret(2) : Ret(1, new JObject { ["boss_list"] = new JArray(list.Select(b => BossInfo(b, p))) });
					break;
				}
				case 9227: // the ended bosses with a reward of the player's to take: 2 none
				{
					JObject[] list = Bosses(g).Children<JObject>().Where(b => BossReward(b, p) != null).ToArray();
					a = list.Length == 0 ? Ret(2) : Ret(1, new JObject { ["boss_list"] = new JArray(list.Select(b => BossInfo(b, p))) });
					break;
				}
				case 9235: // a boss's fight results: the finder, and each fighter's damage and reward
				{
					JObject b = Bosses(g).Children<JObject>().FirstOrDefault(x => (long)x["bossIDX"] == (long?)q["bossIDX"]);
					if (b == null)
					{
						a = Ret(2);
						break;
					}
					JArray list = new JArray(b["fights"].Select(f => new JObject { ["userName"] = Player((long)f["userID"])?["userName"], ["damage"] = f["damage"], ["battleEnd"] = 1,
						["amount"] = b["rewards"]?.FirstOrDefault(x => (long)x["userID"] == (long)f["userID"])?["amount"] ?? 0 }));
					if (!b["fights"].Any(f => (long)f["userID"] == (long)b["finder"]))
						list.Add(new JObject { ["userName"] = Player((long)b["finder"])?["userName"], ["damage"] = 0, ["battleEnd"] = 0,
							["amount"] = b["rewards"]?.FirstOrDefault(x => (long)x["userID"] == (long)b["finder"])?["amount"] ?? 0 });
					a = Ret(1, new JObject { ["findUserName"] = Player((long)b["finder"])?["userName"], ["fishHPMax"] = b["fishHPMax"], ["list"] = list });
					break;
				}
				case 9228: // take the player's guild coins of an ended boss: 2 none to take
				{
					JObject b = Bosses(g).Children<JObject>().FirstOrDefault(x => (long)x["bossIDX"] == (long?)q["bossIDX"]);
					JToken reward = b == null ? null : BossReward(b, p);
					if (reward == null)
						a = Ret(2);
					else
					{
						reward["taken"] = 1;
						gp["guildCoin"] = (long)gp["guildCoin"] + (long)reward["amount"];
						dirty = true;
						a = Ret(1, new JObject { ["amount"] = reward["amount"], ["sum_amount"] = gp["guildCoin"] });
					}
					break;
				}
				case 9229: // fight a boss (the guild's only fighter till the fight time ends): 2 ended or gone, 3 another member fights it now
				{
					JObject b = Bosses(g).Children<JObject>().FirstOrDefault(x => (long)x["bossIDX"] == (long?)q["bossIDX"]);
					if (b == null || (int)b["battleEnd"] == 1 || (long)b["battleEndTime"] <= Now)
						a = Ret(2);
					else if ((long)b["battleUserEnd"] > Now && (long)b["fighter"] != (long)p["userID"])
						a = Ret(3);
					else
					{
						b["fighter"] = p["userID"];
						b["battleUserEnd"] = Math.Min(Now + (long)PlayRules["bossFightTime"], (long)b["battleEndTime"]);
						JToken fish = state["answers"]["1100"]["fishData"].First(f => (long)f["fishID"] == (long)b["fishID"]);
						dirty = true;
						a = Ret(1, new JObject { ["bossIDX"] = b["bossIDX"], ["fishID"] = b["fishID"], ["fishWeight"] = fish["fishWeight"] ?? 0, ["fishSTR"] = fish["fishSTR"] ?? 1,
							["fishTEN"] = fish["fishTEN"], ["escapeSpeed"] = fish["escapeSpeed"], ["fishHP"] = b["fishHP"], ["fishHPMax"] = b["fishHPMax"],
							["rageRate"] = fish["rageRate"], ["normalRate"] = fish["normalRate"], ["jumpRate"] = fish["jumpRate"], ["battleUserEnd"] = b["battleUserEnd"] });
					}
					break;
				}
				case 9230: // a boss fight's end (totalDamage): the damage kept, the boss caught at 0 hit points (a 5-star catch in the fish book); 2 not the player's fight
				{
					JObject b = Bosses(g).Children<JObject>().FirstOrDefault(x => (long)x["bossIDX"] == (long?)q["bossIDX"]);
					if (b == null || (long)b["fighter"] != (long)p["userID"] || (int)b["battleEnd"] == 1)
					{
						a = Ret(2);
						break;
					}
					long damage = Math.Max(0, Math.Min((long?)q["totalDamage"] ?? 0, (long)b["fishHP"]));
					b["fishHP"] = (long)b["fishHP"] - damage;
					JToken mine = b["fights"].FirstOrDefault(f => (long)f["userID"] == (long)p["userID"]);
					if (mine == null)
						((JArray)b["fights"]).Add(mine = new JObject { ["userID"] = p["userID"], ["damage"] = 0 });
					mine["damage"] = (long)mine["damage"] + damage;
					b["fighter"] = 0;
					b["battleUserEnd"] = 0;
					if ((long)b["fishHP"] == 0)
					{
						b["battleEnd"] = 1;
						JToken fish = state["answers"]["1100"]["fishData"].First(f => (long)f["fishID"] == (long)b["fishID"]);
						KeepInFishbook(p, new JObject { ["fishID"] = b["fishID"], ["appearID"] = 0, ["fishWeight"] = fish["fishWeight"] ?? 0, ["fishStar"] = 5 });
					}
					Bosses(g);
					dirty = true;
					a = Ret(1, new JObject { ["fishHP"] = b["fishHP"], ["fishHPMax"] = b["fishHPMax"] });
					break;
				}
				case 9222: // enter a spot of the guild fishery (areaID, open up to the spot level's appearAreaID), one of today's entries, so many casts:
					// 2 no entries left today, 3 the spot not open
				{
					uint area = (uint?)q["areaID"] ?? 0;
					int lv = (int)Level(g, 1)["lv"];
					if (SpotsLeft(gp) == 0)
						a = Ret(2);
					else if (lv == 0 || area > (uint)LevelRow(1, lv)["appearAreaID"] || !state["answers"]["1100"]["fisheryData"].Any(f => (uint)f["areaID"] == area))
						a = Ret(3);
					else
					{
						long left = SpotsLeft(gp);
						gp["spotsLeft"] = left - 1;
						gp["spotArea"] = area;
						gp["castsLeft"] = PlayRules["spotCasts"];
						dirty = true;
						a = Ret(1, new JObject { ["guildSpotCount"] = left, ["guildSpotCastingCount"] = gp["castsLeft"] });
					}
					break;
				}
				case 9223: // a cast in the guild fishery (no energy; one of the entry's casts): 2 rod or line worn out, 4 no casts left; the fish that bites
				{
					JObject rod = Equipped(p, "rod"), line = Equipped(p, "line");
					JToken[] fishes = state["answers"]["1100"]["fishData"].Where(f => (uint)f["appearAreaID"] == ((uint?)gp["spotArea"] ?? 0) && f["fishWeight"] != null).ToArray();
					if (rod == null || line == null || (int)rod["rodEDR"] == 0 || (int)line["lineEDR"] == 0)
						a = Ret(2);
					else if (((long?)gp["castsLeft"] ?? 0) == 0 || fishes.Length == 0)
						a = Ret(4);
					else
					{
						JToken fish = fishes[dice.Next(fishes.Length)];
						int star = 1 + dice.Next(3);
						gp["castsLeft"] = (long)gp["castsLeft"] - 1;
						if ((long)gp["castsLeft"] == 0)
							gp["bossCoin"] = 1;
						p["catch"] = new JObject { ["areaID"] = gp["spotArea"], ["appearID"] = 0, ["fishID"] = fish["fishID"], ["fishSTR"] = fish["fishSTR"], ["fishStar"] = star,
							["fishWeight"] = Math.Round((double)fish["fishWeight"] * (0.8 + 0.2 * star), 2), ["fishPrice"] = (int)fish["fishPrice"] * star,
							["fishEXP"] = (int)fish["fishEXP"], ["starGraph"] = star * 20 };
						dirty = true;
						a = Ret(1, Wallet(info, (JObject)p["catch"].DeepClone()));
						a["guildSpotCastingCount"] = gp["castsLeft"];
					}
					break;
				}
				case 9224: // the result of a guild fishery's cast, as the fishing's (1201), and the casts left
					Fishing(1201, p, q, ref a);
					a["guildSpotCastingCount"] = gp["castsLeft"] ?? 0;
					break;
				case 9225: // the boss coin of a finished guild fishery run tossed: a boss of the spot appears, found by the player (tossType 1, by the spot level's bossRatio),
					// or gold (tossType 2, tossValue); 3 no coin
				{
					if ((int?)gp["bossCoin"] != 1)
					{
						a = Ret(3);
						break;
					}
					gp["bossCoin"] = 0;
					int lv = (int)Level(g, 1)["lv"];
					JToken[] fishes = state["answers"]["1100"]["fishData"].Where(f => (uint)f["appearAreaID"] == ((uint?)gp["spotArea"] ?? 0)).ToArray();
					if (fishes.Length > 0 && dice.Next(100) < (int)LevelRow(1, lv)["bossRatio"])
					{
						JToken fish = fishes[dice.Next(fishes.Length)];
						JArray bosses = Bosses(g);
						bosses.Add(new JObject { ["bossIDX"] = bosses.Select(b => (long)b["bossIDX"]).DefaultIfEmpty(0).Max() + 1, ["areaID"] = gp["spotArea"], ["fishID"] = fish["fishID"],
							["fishHP"] = (long)fish["fishHP"] * 10, ["fishHPMax"] = (long)fish["fishHP"] * 10, ["finder"] = p["userID"], ["battleEnd"] = 0,
							["battleEndTime"] = Now + (long)PlayRules["bossTime"], ["battleUserEnd"] = 0, ["fighter"] = 0, ["fights"] = new JArray() });
						a = Ret(1, new JObject { ["tossType"] = 1, ["tossValue"] = 0 });
					}
					else
					{
						Pay(info, 1, -(long)PlayRules["tossGold"]);
						a = Ret(1, new JObject { ["tossType"] = 2, ["tossValue"] = PlayRules["tossGold"] });
					}
					dirty = true;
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
