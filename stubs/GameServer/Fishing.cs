// Fishing: enter an area (1204), cast (1200), the result (1201), the added reward (1202), the lost lure recovered (1209),
// repair (1307), the caught fish sold or kept (1402). The bite waits in the player's "catch" until its result.
using System;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public partial class Server
	{
		static readonly Random dice = new Random();

		// The newest area open to the player: its main quest's area.
		uint OpenArea(JObject p)
		{
			JToken quest = state["answers"]["1500"]["mainQuestData"].FirstOrDefault(m => (int)m["questID"] == (int)p["quest"]["mainQuestID"]);
			return quest == null ? 101u : (uint)quest["areaID"];
		}

		static uint AreaOf(JObject p, JObject q) { return (uint?)q["areaID"] ?? 0; }

		// The equipped rod (g "rod"), line or lure of the inventory.
		static JObject Equipped(JObject p, string g)
		{
			long idx = (long)p["info"]["on" + char.ToUpper(g[0]) + g.Substring(1) + "IDX"];
			return p["inven"][g + "Data"].Children<JObject>().FirstOrDefault(i => (long)i[g + "IDX"] == idx);
		}

		// Experience gained; a level up at userLV x 100.
		static void GainExp(JObject info, long exp)
		{
			info["userEXP"] = (long)info["userEXP"] + exp;
			while ((long)info["userEXP"] >= (long)info["userNextEXP"])
			{
				info["userEXP"] = (long)info["userEXP"] - (long)info["userNextEXP"];
				info["userLV"] = (int)info["userLV"] + 1;
				info["userNextEXP"] = (int)info["userLV"] * 100;
			}
		}

		// The fish book: a new entry (fish and its appearance) is due for its reward; the best weight and star kept.
		static void KeepInFishbook(JObject p, JToken caught)
		{
			JArray book = (JArray)p["fishbook"]["fishbookData"];
			JObject entry = book.Children<JObject>().FirstOrDefault(b => (int)b["fishID"] == (int)caught["fishID"] && (int)b["appearID"] == (int)caught["appearID"]);
			if (entry == null)
				book.Add(entry = new JObject { ["fishID"] = caught["fishID"], ["appearID"] = caught["appearID"], ["bestWeight"] = 0, ["bestStar"] = 0, ["getReward"] = 1 });
			entry["bestWeight"] = Math.Max((double)entry["bestWeight"], (double)caught["fishWeight"]);
			entry["bestStar"] = Math.Max((int)entry["bestStar"], (int)caught["fishStar"]);
		}

		partial void Fishing(int num, JObject p, JObject q, ref JObject a)
		{
			if (p == null)
				return;
			JObject info = (JObject)p["info"];
			JObject quest = (JObject)p["quest"];
			JObject caught = p["catch"] as JObject;
			int castingEnergy = (int)state["answers"]["1110"]["castingEnergy"];
			switch (num)
			{
				case 1204: // enter fishing: 2 the area is not open to the player (past its quest's, or still being opened)
				{
					uint area = AreaOf(p, q);
					if (!state["answers"]["1100"]["fisheryData"].Any(f => (uint)f["areaID"] == area) || area > OpenArea(p)
						|| area == (uint)info["openAreaID"] && (long)info["openAreaTime"] != 0)
						a = Ret(2);
					else
						a = Ret(1, new JObject { ["castingEnergy"] = castingEnergy });
					break;
				}
				case 1200: // cast: 2 rod or line worn out, 3 not enough energy; else the fish of the area that bites (its wild fish too, not its bosses, as GameManager.GetAreaFishs)
				{
					uint area = AreaOf(p, q);
					JObject rod = Equipped(p, "rod"), line = Equipped(p, "line");
					if (rod == null || line == null || (int)rod["rodEDR"] == 0 || (int)line["lineEDR"] == 0)
					{
						a = Ret(2);
						break;
					}
					if ((int)info["energy"] < castingEnergy)
					{
						a = Ret(3, Wallet(info));
						break;
					}
					JToken[] fishes = state["answers"]["1100"]["fishData"].Where(f => (uint)f["appearAreaID"] == area && (int)f["boss"] != 1).ToArray();
					if (fishes.Length == 0)
					{
						a = Ret(0);
						break;
					}
					// until the tutorial quest is met, its fish bites
					JToken tq = state["answers"]["1500"]["tutorialQuestData"].FirstOrDefault(t => (int)t["questID"] == (int)quest["tutorialQuestID"]);
					JToken fish = (tq != null && (int)quest["tutorialQuestState"] == 0 ? fishes.FirstOrDefault(f => (int)f["fishID"] == (int)tq["fishID"]) : null)
						?? fishes[dice.Next(fishes.Length)];
					// a wild fish comes as wild (2); else the bait in use (while its effect lasts) makes a rare fish as likely as its rate says
					int baitEffect = (int?)p["remainBaitEffect"] ?? 0;
					JToken bait = state["answers"]["1100"]["baitData"].FirstOrDefault(b => (int)b["baitID"] == ((int?)p["useBaitID"] ?? 0));
					int appear = (int)fish["boss"] == 2 ? 2 : bait != null && baitEffect > 0 && dice.NextDouble() * 100 < (double)bait["rareFishAppearRate"] ? 1 : 0;
					if (baitEffect > 0)
						p["remainBaitEffect"] = baitEffect - 1;
					int star = 1 + dice.Next(5);
					Pay(info, 3, castingEnergy);
					p["catch"] = new JObject
					{
						["areaID"] = area, ["appearID"] = appear, ["fishID"] = fish["fishID"], ["fishSTR"] = fish["fishSTR"], ["fishStar"] = star,
						["fishWeight"] = Math.Round((double)fish["fishWeight"] * (0.8 + 0.2 * star), 2),
						["fishPrice"] = (int)fish["fishPrice"] * star, ["fishEXP"] = (int)fish["fishEXP"] * (appear + 1), ["starGraph"] = star * 20,
					};
					dirty = true;
					a = Ret(1, Wallet(info, (JObject)p["catch"].DeepClone()));
					a["casting_energy"] = castingEnergy;
					a["remainBaitEffect"] = p["remainBaitEffect"] ?? 0;
					break;
				}
				case 1201: // the result: rod and line worn by the reeling, the lure lost with a lost fish; a caught fish gives experience
				{
					if (caught == null)
					{
						a = Ret(2, Wallet(info));
						break;
					}
					int ticks = (int?)q["totalTick"] ?? 0;
					foreach (string g in new[] { "rod", "line" })
					{
						JObject gear = Equipped(p, g);
						if (gear != null)
							gear[g + "EDR"] = Math.Max(0, (int)gear[g + "EDR"] - ticks * 5);
					}
					JObject lure = Equipped(p, "lure");
					if (lure != null && (int)lure["lureID"] != 100)
					{
						lure["amount"] = (int)lure["amount"] - 1;
						if ((int)lure["amount"] < 1)
							((JArray)p["inven"]["lureData"]).Remove(lure);
					}
					bool success = (int?)q["battleResult"] == 1;
					if (success)
					{
						GainExp(info, (long)caught["fishEXP"]);
						foreach (string k in new[] { "main", "tutorial" })
						{
							JToken qd = state["answers"]["1500"][k + "QuestData"].FirstOrDefault(m => (int)m["questID"] == (int)quest[k + "QuestID"]);
							if (qd != null && (int)quest[k + "QuestState"] == 0 && (uint)qd["areaID"] == (uint)caught["areaID"]
								&& ((int)qd["fishID"] == 0 || (int)qd["fishID"] == (int)caught["fishID"]) && (int)qd["fishStar"] <= (int)caught["fishStar"]
								&& ((int)qd["bigFishFlag"] == 0 || (int)caught["fishStar"] == 5) && ((int)qd["rareFishFlag"] == 0 || (int)caught["appearID"] == 1))
							{
								if (k == "main")
									quest["mainQuestCount"] = (int)quest["mainQuestCount"] + 1;
								if (k == "tutorial" || (int)quest["mainQuestCount"] >= (int)qd["fishCount"])
									quest[k + "QuestState"] = 1;
							}
						}
						StartOpening(p);
						caught["result"] = 1;
						KeepInFishbook(p, caught);
					}
					else
						p.Remove("catch");
					// the auto gauge: a fight fished by hand fills it by one up to full; auto fishing empties it, but for a member
					int full = (int)state["answers"]["1110"]["fullAutoCount"];
					if ((int?)q["useAutoFishing"] == 1)
					{
						if ((int)info["memberGrade"] == 0)
							info["autoCount"] = 0;
					}
					else if (success)
						info["autoCount"] = Math.Min(full, (int)info["autoCount"] + 1);
					dirty = true;
					uint world = (uint)caught["areaID"] / 100 * 100;
					a = Ret(1, Wallet(info));
					a["userLV"] = info["userLV"];
					foreach (string k in new[] { "tutorialQuestID", "tutorialQuestState", "mainQuestID", "mainQuestCount", "mainQuestState" })
						a[k] = quest[k];
					a["openAreaID"] = info["openAreaID"];
					a["openAreaTime"] = info["openAreaTime"];
					a["autoCount"] = info["autoCount"];
					a["rewardFishbook"] = p["fishbook"]["fishbookData"].Any(b => (int)b["getReward"] == 1) ? 1 : 0;
					a["invenIDX"] = 0;
					a["rewardSortID"] = 0;
					a["bestRecord"] = new JObject { ["userName"] = p["userName"], ["bestWeight"] = caught["fishWeight"], ["socialType"] = p["socialType"], ["socialIDX"] = p["socialIDX"],
						["profileType"] = info["profileType"], ["profileID"] = info["pictureID"] };
					a["fishInTankCount"] = p["aqua"]["fishData"].Count(f => (uint)f["fishtankAreaID"] == world);
					break;
				}
				case 1202: // the caught fish touched: its price once more in gold
				{
					if (caught == null || (int?)caught["result"] != 1 || caught["touched"] != null)
					{
						a = Ret(1, new JObject { ["rewardSortID"] = -1 });
						break;
					}
					caught["touched"] = 1;
					Pay(info, 1, -(long)caught["fishPrice"]);
					dirty = true;
					a = Ret(1, Wallet(info, new JObject { ["userLV"] = info["userLV"], ["rewardSortID"] = 1, ["rewardItemID"] = 0, ["rewardAmount"] = caught["fishPrice"] }));
					break;
				}
				case 1402: // the caught fish sold (processType 1, its price in gold) or kept in the area's tank (2; 3 the tank is full)
				{
					if (caught == null || (int?)caught["result"] != 1)
					{
						a = Ret(2, Wallet(info));
						break;
					}
					int tankArea = (int)(uint)caught["areaID"] / 100 * 100;
					if ((int?)q["processType"] == 2)
					{
						JToken tank = p["aqua"]["fishtankData"].FirstOrDefault(t => (int)t["fishtankAreaID"] == tankArea);
						JToken size = tank == null ? null : state["answers"]["1401"]["data"].FirstOrDefault(s => (int)s["fishtankAreaID"] == tankArea && (int)s["fishtankLV"] == (int)tank["fishtankLV"]);
						JArray tankFish = (JArray)p["aqua"]["fishData"];
						if (size == null || tankFish.Count(f => (int)f["fishtankAreaID"] == tankArea) >= (int)size["fishtankSize"])
						{
							a = Ret(3, Wallet(info));
							break;
						}
						long idx = (long?)state["nextItemIDX"] ?? 1000;
						state["nextItemIDX"] = idx + 1;
						// as the aquarium reads it; grown, the fish of one star more (weight and price by star as the cast gives them)
						JToken kind = state["answers"]["1100"]["fishData"].First(f => (int)f["fishID"] == (int)caught["fishID"]);
						int grownStar = Math.Min(5, (int)caught["fishStar"] + 1);
						tankFish.Add(new JObject { ["fishtankIDX"] = idx, ["fishtankAreaID"] = tankArea, ["fishID"] = caught["fishID"], ["appearID"] = caught["appearID"],
							["fishWeight"] = caught["fishWeight"], ["fishPrice"] = caught["fishPrice"], ["fishStar"] = caught["fishStar"], ["lockState"] = 0, ["growState"] = 0, ["growEndTime"] = 0,
							["growWeight"] = Math.Round((double)kind["fishWeight"] * (0.8 + 0.2 * grownStar), 2), ["growStar"] = grownStar, ["getSortID"] = 1,
							["getAmount"] = (int)kind["fishPrice"] * grownStar, ["getBonus"] = 0, ["bonus1Time"] = 0, ["bonus1SortID"] = 0, ["bonus1Amount"] = 0, ["bonus2Time"] = 0, ["bonus2SortID"] = 0, ["bonus2Amount"] = 0 });
					}
					else
						Pay(info, 1, -(long)caught["fishPrice"]);
					p.Remove("catch");
					dirty = true;
					a = Ret(1, Wallet(info));
					break;
				}
				case 1209: // the lost lure recovered for jewels (the function shop's goods 1): a new stack of 100 of it, equipped, as FailPopup adds it; 2 not enough jewels, 91 old store version
				{
					JToken goods = state["answers"]["1702"]["data"].FirstOrDefault(g => (int)g["goodsID"] == 1);
					if ((int?)q["storeVer"] != (int)state["answers"]["1702"]["storeVer"])
						a = Ret(91);
					else if (!Pay(info, (int)goods["paySortID"], (long)goods["payAmount"]))
						a = Ret(2, Wallet(info));
					else
					{
						JObject lost = Equipped(p, "lure");
						JObject lure = new JObject { ["lureIDX"] = NextIdx((JObject)p["inven"]), ["lureID"] = lost != null ? (int)lost["lureID"] : (int?)p["lostLureID"] ?? 1,
							["criticalRate"] = lost?["criticalRate"] ?? 0, ["criticalDMG"] = lost?["criticalDMG"] ?? 0, ["hookSetDMG"] = lost?["hookSetDMG"] ?? 0, ["amount"] = 100, ["checkNew"] = 1 };
						((JArray)p["inven"]["lureData"]).Add(lure);
						info["onLureIDX"] = lure["lureIDX"];
						dirty = true;
						a = Ret(1, Wallet(info, new JObject { ["lureID"] = lure["lureID"], ["invenIDX"] = lure["lureIDX"], ["optionValue1"] = lure["criticalRate"],
							["optionValue2"] = lure["criticalDMG"], ["optionValue3"] = lure["hookSetDMG"] }));
					}
					break;
				}
				case 1307: // repair the rod (sortID 11) or line (12) of that inventory index for gold: 2 not enough gold (the inventory's RodLineInfoPopup asks for the gold shop), 3 needs no repair, 4 no such gear
				{
					string g = (int?)q["sortID"] == 11 ? "rod" : (int?)q["sortID"] == 12 ? "line" : null;
					JObject gear = g == null ? null : p["inven"][g + "Data"].Children<JObject>().FirstOrDefault(i => (long)i[g + "IDX"] == ((long?)q["invenIDX"] ?? -1));
					JToken data = gear == null ? null : state["answers"]["1100"][g + "Data"].FirstOrDefault(d => (int)d[g + "ID"] == (int)gear[g + "ID"]);
					if (data == null || (int)gear[g + "EDR"] == (int)data["baseEDR"])
					{
						a = Ret(data == null ? 4 : 3, Wallet(info));
						break;
					}
					int max = (int)data["baseEDR"];
					long price = (long)Math.Ceiling((double)(max - (int)gear[g + "EDR"]) * (int)data["repairPrice"] / max);
					if (!Pay(info, 1, price))
					{
						a = Ret(2, Wallet(info));
						break;
					}
					gear[g + "EDR"] = max;
					dirty = true;
					a = Ret(1, Wallet(info));
					break;
				}
			}
		}
	}
}
