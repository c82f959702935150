// Stands in for the server's shop and gacha: store buys (1701), special shop (1720, 1722), gacha draws (1711), the bonus gauge (1712), receipts (1703, 1704).
using System;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public partial class Server
	{
		readonly Random shopRandom = new Random();

		partial void ShopGacha(int num, JObject p, JObject q, ref JObject a)
		{
			switch (num)
			{
				case 1703: // store receipts (Google, OneStore): the stand-in verifies none, no purchase completes
				case 1704:
					a = Ret(2);
					return;
			}
			if (p == null || (num != 1701 && num != 1711 && num != 1712 && num != 1720 && num != 1722))
				return;
			JObject info = (JObject)p["info"];
			JArray bought = (JArray)p["specialBought"] ?? new JArray();	// the special goods this player has bought
			switch (num)
			{
				case 1701: // buy goods with gold (1) or jewels (2): 2 not enough, 3 not sold so, 4 energy over the maximum (the rest mailed), 91 old store version
				{
					if ((int?)q["storeVer"] != (int)state["answers"]["1700"]["storeVer"])
					{
						a = Ret(91);
						return;
					}
					JToken goods = state["answers"]["1700"]["data"].FirstOrDefault(g => (int)g["goodsID"] == (int)q["goodsID"]);
					if (goods == null || (int)goods["paySortID"] > 2)
					{
						a = Ret(3);
						return;
					}
					if (!Pay(info, (int)goods["paySortID"], (long)goods["payAmount"]))
					{
						a = Ret(2, Wallet(info));
						return;
					}
					dirty = true;
					a = Ret((int)Give(p, (int)goods["getSortID"], (uint)goods["getID"], (long)goods["getAmount"])["ret"], Wallet(info));
					return;
				}
				case 1720: // the special shop, with what this player has bought
				{
					a = Ret(1, (JObject)state["answers"]["1720"].DeepClone());
					foreach (JObject g in a["data"])
						g["checkSoldOut"] = bought.Any(b => (long)b == (long)g["listIDX"]) ? 1 : 0;
					return;
				}
				case 1722: // buy special goods: 2 bought already, 3 not enough, 4 members only, 5 energy over the maximum, 6 inventory full (both mailed), 7 no such goods
				{
					JToken goods = state["answers"]["1720"]["data"].FirstOrDefault(g => (long)g["listIDX"] == (long)q["listIDX"]);
					if (goods == null)
						a = Ret(7);
					else if ((int)info["memberGrade"] == 0)
						a = Ret(4);
					else if (bought.Any(b => (long)b == (long)goods["listIDX"]))
						a = Ret(2);
					else if (!Pay(info, (int)goods["paySortID"], (long)goods["payAmount"]))
						a = Ret(3, Wallet(info));
					else
					{
						bought.Add(goods["listIDX"]);
						p["specialBought"] = bought;
						dirty = true;
						int sort = (int)goods["getSortID"];
						JObject got = sort == 5 || sort == 6 ? Draw(p, Box(info, sort == 5 ? 0 : 1))
							: Give(p, sort, (uint)goods["getItemID"], (long)goods["getAmount"]) ?? Mail(p, sort, (uint)goods["getItemID"], (long)goods["getAmount"]);
						a = Ret((int)got["ret"] == 1 ? 1 : (int)got["ret"] + 1, Result(p, got));
					}
					return;
				}
				case 1711: // a gacha draw: the price paid, or free once per cool time (2 not yet); 3 no such gacha, 91 old store version; 5 inventory full (the item mailed)
				{
					JObject store = (JObject)state["answers"]["1710"];
					if ((int?)q["storeVer"] != (int)store["storeVer"])
					{
						a = Ret(91);
						return;
					}
					JObject gacha = store["data"].Children<JObject>().FirstOrDefault(g => (uint)g["gachaID"] == (uint)q["gachaID"]);
					if (gacha == null)
					{
						a = Ret(3);
						return;
					}
					string cool = new[] { "normalCooltime", "luxuryCooltime", "adCooltime" }[(int)gacha["gachaType"]];
					if ((int?)q["freeFlag"] == 1 || (int)gacha["gachaType"] == 2)
					{
						long until = (long)info[cool];
						if (until > Now || (cool == "luxuryCooltime" && until == 0))
						{
							a = Ret(2);
							return;
						}
						info[cool] = Now + (long)gacha["coolTime"];
					}
					else if (!Pay(info, (int)gacha["paySortID"], (long)gacha["payAmount"]))
					{
						a = Ret(3, Wallet(info));
						return;
					}
					else if ((int)gacha["gachaType"] == 1)
					{
						info["bonusGage"] = (int)info["bonusGage"] + (int)state["gachaBonus"]["perDraw"];
						Pay(info, 1, -(long)gacha["bonusGold"]);
					}
					dirty = true;
					JObject drawn = Draw(p, gacha);
					drawn["bonusGold"] = cool == "luxuryCooltime" && (int?)q["freeFlag"] != 1 ? gacha["bonusGold"] : 0;
					a = Ret((int)drawn["ret"], Result(p, drawn));
					return;
				}
				case 1712: // the bonus gauge's reward, mailed when the gauge is full: 2 not full
				{
					JObject bonus = (JObject)state["gachaBonus"];
					if ((int)info["bonusGage"] < (int)bonus["bonusMax"])
					{
						a = Ret(2);
						return;
					}
					info["bonusGage"] = (int)info["bonusGage"] - (int)bonus["bonusMax"];
					Mail(p, (int)bonus["sortID"], (uint)bonus["itemID"], (long)bonus["amount"], "The bonus gauge reward.");
					dirty = true;
					a = Ret(1, new JObject { ["bonusGage"] = info["bonusGage"] });
					return;
				}
			}
		}

		// The gacha of that type for the player's licence.
		JObject Box(JObject info, int type)
		{
			return state["answers"]["1710"]["data"].Children<JObject>().First(g => (int)g["gachaType"] == type && (int)g["licenseID"] == (int)info["licenseID"]);
		}

		// Draws one item of the gacha by its appear rates and gives it.
		JObject Draw(JObject p, JObject gacha)
		{
			JArray items = (JArray)gacha["items"];
			double roll = shopRandom.NextDouble() * items.Sum(i => (double)i["appearRate"]);
			JToken item = items.First(i => (roll -= (double)i["appearRate"]) < 0 || i == items.Last);
			long amount = shopRandom.Next((int)item["minAmount"], (int)item["maxAmount"] + 1);
			return Give(p, (int)item["getSortID"], (uint)item["getItemID"], amount)
				?? Mail(p, (int)item["getSortID"], (uint)item["getItemID"], amount);
		}

		// Gives an item (QuestMail's GiveSorted; gear at build-up 1), energy up to the maximum (the rest mailed, ret 4);
		// null when the inventory is full (the caller mails it).
		JObject Give(JObject p, int sort, uint id, long amount)
		{
			JObject info = (JObject)p["info"];
			long max = (long)state["answers"]["1110"]["maxEnergy"];
			if (sort == 3 && (long)info["energy"] + amount > max)
			{
				Mail(p, 3, 0, (long)info["energy"] + amount - max, "Your energy was full.");
				info["energy"] = max;
				return new JObject { ["ret"] = 4, ["sortID"] = sort, ["itemID"] = id, ["itemAmount"] = amount, ["invenIDX"] = 0 };
			}
			JObject got = GiveSorted(p, sort, id, amount, 1);
			if (got != null)
				got["ret"] = 1;
			return got;
		}

		// Mails an item to the player (a letter of its own); the answer of a mailed draw (ret 5).
		JObject Mail(JObject p, int sort, uint id, long amount, string note = "Your inventory was full.")
		{
			SendLetter(p, "Shop", note, sort, id, amount);
			return new JObject { ["ret"] = 5, ["sortID"] = sort, ["itemID"] = id, ["itemAmount"] = amount, ["invenIDX"] = 0 };
		}

		// What GotchaResult reads: the item, the wallet, the cool times and the bonus gauge.
		static JObject Result(JObject p, JObject got)
		{
			JObject info = (JObject)p["info"];
			JObject a = Wallet(info, got);
			a.Remove("ret");
			foreach (string k in new[] { "normalCooltime", "luxuryCooltime", "adCooltime", "bonusGage" })
				a[k] = info[k];
			a["guildCoin"] = p["guild"]?["guildCoin"] ?? 0;
			return a;
		}
	}
}
