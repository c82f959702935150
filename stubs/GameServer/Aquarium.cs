// The aquarium's and the collection's packets: selling (1403), to the PvP tank (1404), feeding (1405), boost (1406), gift (1407), lock (1408), expand (1409); fish book and collect rewards (1321, 1324).
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public partial class Server
	{
		partial void Aquarium(int num, JObject p, JObject q, ref JObject a)
		{
			if (p == null || num < 1320 || num > 1409 || (num > 1324 && num < 1403))
				return;
			JObject info = (JObject)p["info"];
			JObject aqua = (JObject)p["aqua"];
			JObject fish = aqua["fishData"].Children<JObject>().FirstOrDefault(f => (long)f["fishtankIDX"] == ((long?)q["fishtankIDX"] ?? -1));
			long now = Now;
			switch (num)
			{
				case 1321: // a fish book entry's reward (the seed's fishbookReward), once: 3 not due or taken
					JObject book = p["fishbook"]["fishbookData"].Children<JObject>().Where(b => (uint)b["fishID"] == (uint)q["fishID"] && (int)b["getReward"] == 1)
						.OrderBy(b => (int)b["appearID"]).FirstOrDefault();
					if (book == null)
					{
						a = Ret(3);
						return;
					}
					book["getReward"] = 2;
					Pay(info, (int)state["fishbookReward"]["sortID"], -(long)state["fishbookReward"]["amount"]);
					dirty = true;
					a = Ret(1, Wallet(info));
					return;
				case 1324: // a collect quest's next step reward, when each of its fish is in the fish book with more stars than the step: 2 all taken, 3 not due
					JToken quest = state["answers"]["1322"]["questData"].FirstOrDefault(d => (uint)d["questID"] == (uint)q["questID"]);
					JArray steps = (JArray)p["collect"]["collectData"];
					JObject done = steps.Children<JObject>().FirstOrDefault(d => (uint)d["questID"] == (uint)q["questID"]);
					int step = done == null ? 0 : (int)done["rewardStep"];
					if (step >= 5)
					{
						a = Ret(2, Wallet(info, new JObject { ["rewardStep"] = step }));
						return;
					}
					if (quest == null || Enumerable.Range(1, 3).Any(i => (int)quest["fish" + i + "ID"] != 0 && !p["fishbook"]["fishbookData"].Any(b =>
						(int)b["fishID"] == (int)quest["fish" + i + "ID"] && (int)b["appearID"] == (int)quest["fish" + i + "AppearID"] && (int)b["bestStar"] > step)))
					{
						a = Ret(3);
						return;
					}
					JToken reward = state["answers"]["1322"]["rewardData"].First(r => (uint)r["questID"] == (uint)q["questID"] && (int)r["rewardStep"] == step + 1);
					Pay(info, (int)reward["rewardSortID"], -(long)reward["rewardAmount"]);
					if (done == null)
						steps.Add(done = new JObject { ["questID"] = q["questID"] });
					done["rewardStep"] = step + 1;
					dirty = true;
					a = Ret(1, Wallet(info, new JObject { ["rewardStep"] = step + 1, ["invenIDX"] = 0 }));
					return;
				case 1403: // sell: the fish's value (grown: its grown price) given; 2 a locked fish
					JToken list = q["fishList"];
					HashSet<long> ids = new HashSet<long>(list is JArray arr ? arr.Select(t => (long)t)
						: ((string)list ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries).Select(long.Parse));
					List<JObject> sold = aqua["fishData"].Children<JObject>().Where(f => ids.Contains((long)f["fishtankIDX"])).ToList();
					if (sold.Count == 0)
						a = Ret(3);
					else if (sold.Any(f => (int)f["lockState"] == 1))
						a = Ret(2);
					else
					{
						foreach (JObject f in sold)
						{
							bool grown = (int)f["growState"] == 2;
							Pay(info, grown ? (int)f["getSortID"] : 1, -(long)f[grown ? "getAmount" : "fishPrice"]);
							f.Remove();
						}
						dirty = true;
						a = Ret(1, Wallet(info));
					}
					return;
				case 1404: // a fish into the PvP tank's slot (the player's pvp.fish_list, as 9105 lists it), for 10 battles (PvPAquariumPopup.AddFish): 2 a growing or locked fish, or a taken slot
					JArray pvpFish = (JArray)(p["pvp"]["fish_list"] ?? (p["pvp"]["fish_list"] = new JArray()));
					if (fish == null || (int)fish["lockState"] == 1 || (int)fish["growState"] == 1 || pvpFish.Any(f => (int)f["slotNum"] == (int)q["slotNum"]))
					{
						a = Ret(2);
						return;
					}
					bool big = (int)fish["growState"] == 2;
					pvpFish.Add(new JObject { ["slotNum"] = q["slotNum"], ["fishID"] = fish["fishID"], ["rare"] = fish["appearID"], ["weight"] = fish[big ? "growWeight" : "fishWeight"],
						["star"] = fish[big ? "growStar" : "fishStar"], ["growState"] = fish["growState"], ["useCount"] = 10 });
					fish.Remove();
					p["pvp"]["pvp_fish_tank_we"] = pvpFish.Sum(f => (double)f["weight"]);
					dirty = true;
					a = Ret(1, new JObject { ["totalWeight"] = p["pvp"]["pvp_fish_tank_we"] });
					return;
				case 1405: // feed: energy paid by the fish's kind, the fish grows for the kind's grow time (minutes); 2 fed already, 3 not enough energy
					if (fish == null || (int)fish["growState"] != 0)
					{
						a = Ret(2);
						return;
					}
					JObject baseInfo = (JObject)state["answers"]["1110"];
					string kind = (int)fish["appearID"] == 1 ? "rare" : (int)fish["appearID"] == 2 ? "wild" : "normal";
					if (!Pay(info, 3, (long)baseInfo[kind + "GrowEnergy"]))
					{
						a = Ret(3);
						return;
					}
					long end = now + (long)baseInfo[kind + "GrowTime"] * 60000;
					fish["growState"] = 1;
					fish["growEndTime"] = end;
					fish["getBonus"] = 0;
					fish["bonus1Time"] = now + (end - now) / 2;
					fish["bonus2Time"] = end;
					fish["bonus1SortID"] = fish["bonus2SortID"] = 1;
					fish["bonus1Amount"] = fish["bonus2Amount"] = (long)fish["fishPrice"] / 2;
					dirty = true;
					a = Ret(1, Wallet(info, new JObject { ["growState"] = 1, ["growEndTime"] = end, ["bonus1Time"] = fish["bonus1Time"], ["bonus1SortID"] = 1,
						["bonus1Amount"] = fish["bonus1Amount"], ["bonus2Time"] = end, ["bonus2SortID"] = 1, ["bonus2Amount"] = fish["bonus2Amount"] }));
					return;
				case 1406: // boost: the hours left paid by the function store's goods 1, the fish grown at once; 2 not growing, 3 not enough
					if (fish == null || (int)fish["growState"] != 1 || (long)fish["growEndTime"] <= now)
					{
						a = Ret(2);
						return;
					}
					JToken goods = state["answers"]["1702"]["data"].First(g => (int)g["goodsID"] == 1);
					long hours = ((long)fish["growEndTime"] - now + 3599999) / 3600000;
					if (!Pay(info, (int)goods["paySortID"], hours * (long)goods["payAmount"]))
					{
						a = Ret(3);
						return;
					}
					fish["growState"] = 2;
					fish["growEndTime"] = fish["bonus2Time"] = now;
					if ((long)fish["bonus1Time"] > now)
						fish["bonus1Time"] = now;
					dirty = true;
					a = Ret(1, Wallet(info));
					return;
				case 1407: // the grown fish's gift: the next bonus whose time has come; 2 none due
					int got = fish == null ? 2 : (int)fish["getBonus"];
					if (got >= 2 || (int)fish["growState"] == 0 || (long)fish["bonus" + (got + 1) + "Time"] > now)
					{
						a = Ret(2);
						return;
					}
					fish["getBonus"] = got + 1;
					Pay(info, (int)fish["bonus" + (got + 1) + "SortID"], -(long)fish["bonus" + (got + 1) + "Amount"]);
					dirty = true;
					a = Ret(1, Wallet(info, new JObject { ["getBonus"] = got + 1 }));
					return;
				case 1408: // lock or unlock
					if (fish == null)
					{
						a = Ret(2);
						return;
					}
					fish["lockState"] = 1 - (int)fish["lockState"];
					dirty = true;
					a = Ret(1, new JObject { ["lockState"] = fish["lockState"] });
					return;
				case 1409: // expand the tank: the store's price of its level paid; 2 max level, 3 not enough, 91 old store version
					if ((int?)q["storeVer"] != (int)state["answers"]["1401"]["storeVer"])
					{
						a = Ret(91);
						return;
					}
					int area = (int)q["fishtankAreaID"];
					JObject tank = aqua["fishtankData"].Children<JObject>().FirstOrDefault(t => (int)t["fishtankAreaID"] == area);
					int lv = tank == null ? 1 : (int)tank["fishtankLV"];
					JToken price = state["answers"]["1401"]["data"].FirstOrDefault(g => (int)g["fishtankAreaID"] == area && (int)g["fishtankLV"] == lv);
					if (lv >= 5 || price == null)
					{
						a = Ret(2);
						return;
					}
					if (!Pay(info, (int)price["paySortID"], (long)price["payAmount"]))
					{
						a = Ret(3, Wallet(info));
						return;
					}
					if (tank == null)
						((JArray)aqua["fishtankData"]).Add(tank = new JObject { ["fishtankAreaID"] = area });
					tank["fishtankLV"] = lv + 1;
					dirty = true;
					a = Ret(1, Wallet(info, new JObject { ["fishtankLV"] = lv + 1 }));
					return;
			}
		}
	}
}
