// The inventory's packets: equip, buy, sell, expand, upgrade, options, disassemble, fibers, fishmeal, bait making.
using System;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public partial class Server
	{
		// The inventory list and its index field of a sortID (rod 11, line 12, lure 13, bait 14, fiber 20, flour 24, fishmeal 25).
		static string Part(int sort)
		{
			switch (sort) { case 11: return "rod"; case 12: return "line"; case 13: return "lure"; case 14: return "bait"; case 20: return "fiber"; case 24: return "flour"; case 25: return "fishmeal"; }
			return null;
		}

		static string IdxKey(string part) { return part == "rod" || part == "line" || part == "lure" || part == "bait" ? part + "IDX" : "othersIDX"; }

		static JArray Items(JObject inven, string part) { return (JArray)inven[part + "Data"]; }

		static JObject Item(JObject inven, string part, long idx)
		{
			return part == null ? null : Items(inven, part).Children<JObject>().FirstOrDefault(i => (long)i[IdxKey(part)] == idx);
		}

		// A new inventory index: one past the highest the player holds.
		static long NextIdx(JObject inven)
		{
			long max = 0;
			foreach (string part in new[] { "rod", "line", "lure", "bait", "fiber", "flour", "fishmeal" })
				foreach (JToken i in Items(inven, part))
					max = Math.Max(max, (long)i[IdxKey(part)]);
			return max + 1;
		}

		// Adds amount of a fiber, flour, fishmeal or bait (by item id) to the player's stack of it.
		static JObject AddStack(JObject inven, string part, uint id, long amount)
		{
			string idKey = part == "bait" ? "baitID" : "itemID";
			JObject s = Items(inven, part).Children<JObject>().FirstOrDefault(i => (uint)i[idKey] == id);
			if (s == null)
				Items(inven, part).Add(s = new JObject { [IdxKey(part)] = NextIdx(inven), [idKey] = id, ["amount"] = 0, ["checkNew"] = 1 });
			s["amount"] = (long)s["amount"] + amount;
			return s;
		}

		// Fibers a disassembly gives: from the least to the least plus the spread, by license and grade (as RodLineDisassemblePopup shows them).
		static readonly int[,] fiberLeast = { { 2, 2, 1, 1 }, { 12, 12, 6, 4 }, { 80, 62, 24, 14 }, { 180, 180, 110, 45 }, { 850, 630, 240, 95 } };
		static readonly int[,] fiberSpread = { { 2, 2, 2, 1 }, { 3, 3, 3, 2 }, { 18, 10, 10, 8 }, { 80, 80, 25, 15 }, { 150, 60, 70, 35 } };

		JToken Row(string table, string key, long id)
		{
			return state["answers"]["1100"][table].FirstOrDefault(r => (long)r[key] == id);
		}

		static readonly Random random = new Random();

		partial void Inventory(int num, JObject p, JObject q, ref JObject a)
		{
			if (p == null)
				return;
			JObject info = (JObject)p["info"];
			JObject inven = (JObject)p["inven"];
			int sort = (int?)q["sortID"] ?? 0;
			string part = Part(sort);
			switch (num)
			{
				case 1204: // entering an area ends the bait in use (the casting screen starts its count at 0); the answer is fishing's
					if (p["remainBaitEffect"] != null)
					{
						p.Remove("remainBaitEffect");
						dirty = true;
					}
					return;
				case 1205: // use a bait in the fishing area (areaID), its effect for the next casts (1200): 8 one still in effect, 9 not the player's bait, 10 not usable in this area
				{
					JObject bait = Item(inven, "bait", (long?)q["baitIDX"] ?? 0);
					JToken row = bait == null ? null : Row("baitData", "baitID", (long)bait["baitID"]);
					if (((int?)p["remainBaitEffect"] ?? 0) > 0)
						a = Ret(8);
					else if (row == null)
						a = Ret(9);
					else if ((int)row["useAreaID"] != ((int?)q["areaID"] ?? 0) / 100 * 100)
						a = Ret(10);
					else
					{
						bait["amount"] = (long)bait["amount"] - 1;
						if ((long)bait["amount"] <= 0)
							bait.Remove();
						p["useBaitID"] = bait["baitID"];
						p["remainBaitEffect"] = state["answers"]["1110"]["baitEffectTotalCount"];
						dirty = true;
						a = Ret(1, new JObject { ["remainBaitEffect"] = p["remainBaitEffect"], ["baitAmount"] = bait["amount"] });
					}
					return;
				}
				case 1206: // make a bait of an open recipe from its area's flour and fishmeal, ready after makingTime minutes: 2 one is being made in that area, 3 not enough (or no recipe)
				{
					long id = (long?)q["baitID"] ?? 0;
					JToken row = Row("baitData", "baitID", id);
					JObject mats = new JObject { ["flourData"] = inven["flourData"], ["fishmealData"] = inven["fishmealData"] };
					int area = row == null ? 0 : (int)row["useAreaID"];
					JObject flour = null, meal = null;
					if (row != null)
					{
						JToken f = state["answers"]["1100"]["flourData"].FirstOrDefault(r => (int)r["areaID"] == area), m = state["answers"]["1100"]["fishmealData"].FirstOrDefault(r => (int)r["areaID"] == area);
						flour = f == null ? null : Items(inven, "flour").Children<JObject>().FirstOrDefault(i => (long)i["itemID"] == (long)f["flourID"]);
						meal = m == null ? null : Items(inven, "fishmeal").Children<JObject>().FirstOrDefault(i => (long)i["itemID"] == (long)m["fishmealID"]);
					}
					if (row != null && inven["makingBaitData"].Any(b => (int)b["areaID"] == area))
						a = Ret(2, mats);
					else if (row == null || !inven["recipeList"].Any(r => (long)r == id) || flour == null || meal == null
						|| (long)flour["amount"] < (long)row["flourCount"] || (long)meal["amount"] < (long)row["fishmealCount"])
						a = Ret(3, mats);
					else
					{
						flour["amount"] = (long)flour["amount"] - (long)row["flourCount"];
						meal["amount"] = (long)meal["amount"] - (long)row["fishmealCount"];
						long end = Now + (long)row["makingTime"] * 60000;
						((JArray)inven["makingBaitData"]).Add(new JObject { ["baitID"] = id, ["makingEndTime"] = end, ["areaID"] = area });
						dirty = true;
						a = Ret(1, new JObject { ["makingBaitID"] = id, ["makingEndTime"] = end, ["areaID"] = area, ["flourData"] = inven["flourData"], ["fishmealData"] = inven["fishmealData"] });
					}
					return;
				}
				case 1207: // finish making at once for the function store's goods 3 price per 10 minutes left: 3 not enough, 4 already done, 7 none, 91 old store version
				case 1208: // receive a made bait: 6 not done yet (its end time), 7 none being made
				{
					long id = (long?)q["baitID"] ?? 0;
					JObject making = inven["makingBaitData"].Children<JObject>().FirstOrDefault(b => (long)b["baitID"] == id);
					JObject store = (JObject)state["answers"]["1702"];
					long left = making == null ? 0 : (long)making["makingEndTime"] - Now;
					if (num == 1207 && (int?)q["storeVer"] != (int)store["storeVer"])
						a = Ret(91);
					else if (making == null)
						a = Ret(7);
					else if (num == 1208 && left > 0)
						a = Ret(6, new JObject { ["makingBaitID"] = id, ["makingEndTime"] = making["makingEndTime"] });
					else if (num == 1207 && left <= 0)
						a = Ret(4);
					else
					{
						if (num == 1207)
						{
							JToken goods = store["data"].First(g => (int)g["goodsID"] == 3);
							if (!Pay(info, (int)goods["paySortID"], (left / 60000 / 10 + 1) * (long)goods["payAmount"]))
							{
								a = Ret(3, Wallet(info));
								return;
							}
						}
						making.Remove();
						JObject bait = AddStack(inven, "bait", (uint)id, 1);
						dirty = true;
						a = Ret(1, Wallet(info, new JObject { ["baitIDX"] = bait["baitIDX"], ["baitID"] = id, ["amount"] = bait["amount"] }));
					}
					return;
				}
				case 1301: // buy a rod or a line (one), fibers or flour (itemCount) for gold: 2 not enough gold, 3 no such item or license, 4 inventory full
				{
					long id = (long)q["itemID"];
					JToken row = part == "rod" || part == "line" || part == "fiber" || part == "flour" ? Row(part + "Data", part + "ID", id) : null;
					if (row == null || (row["licenseID"] != null && (int)row["licenseID"] > (int)info["licenseID"]))
						a = Ret(3, Wallet(info));
					else if ((part == "rod" || part == "line") && Items(inven, part).Count >= (int)inven[part + "InvenSize"])
						a = Ret(4, Wallet(info));
					else
					{
						long count = part == "rod" || part == "line" ? 1 : Math.Max(1, (long?)q["itemCount"] ?? 1);
						if (!Pay(info, 1, (long)row["price"] * count))
						{
							a = Ret(2, Wallet(info));
							return;
						}
						if (part == "rod" || part == "line")
						{
							JObject item = new JObject { [part + "IDX"] = NextIdx(inven), [part + "ID"] = id, [part + "EDR"] = row["baseEDR"], [part + "BuildUpLV"] = 1 };
							foreach (string o in part == "rod" ? new[] { "areaAddDMG", "rareFishAddDMG", "feverAddDMG", "pvpAddDMG", "bossFishAddDMG" } : new[] { "crazyTEN", "crazyHPRecover", "rageTEN" })
								item[o] = 0;
							item["checkNew"] = 1;
							Items(inven, part).Add(item);
						}
						else
							AddStack(inven, part, (uint)id, count);
						dirty = true;
						a = Ret(1, Wallet(info));
					}
					return;
				}
				case 1302: // equip the rod, line or lure of that inventory index
				{
					long idx = (long)q["invenIDX"];
					foreach (string g in new[] { "rod", "line", "lure" })
						if (Item(inven, g, idx) != null)
						{
							info["on" + char.ToUpper(g[0]) + g.Substring(1) + "IDX"] = idx;
							dirty = true;
							a = Ret(1);
							return;
						}
					a = Ret(2);
					return;
				}
				case 1303: // disassemble a rod or line that is not equipped into fibers of its grade + 1: 2 no such item or equipped
				{
					long idx = (long)q["invenIDX"];
					JObject item = part == "rod" || part == "line" ? Item(inven, part, idx) : null;
					if (item == null || (long)info["on" + char.ToUpper(part[0]) + part.Substring(1) + "IDX"] == idx)
					{
						a = Ret(2);
						return;
					}
					JToken gear = Row(part + "Data", part + "ID", (long)item[part + "ID"]);
					int lic = (int)gear["licenseID"] - 1, grade = (int)gear["grade"];
					int count = fiberLeast[lic, grade] + random.Next(fiberSpread[lic, grade] + 1);
					item.Remove();
					JObject fiber = AddStack(inven, "fiber", (uint)(grade + 1), count);
					dirty = true;
					a = Ret(1, new JObject { ["invenIDX"] = fiber["othersIDX"], ["fiberID"] = grade + 1, ["getCount"] = count });
					return;
				}
				case 1304: // upgrade a rod or line one level, paying buildUpData's gold and fibers: 2 at the top level, 3 not enough gold, 4 not enough fibers
				{
					JObject item = part == "rod" || part == "line" ? Item(inven, part, (long)q["invenIDX"]) : null;
					JToken gear = item == null ? null : Row(part + "Data", part + "ID", (long)item[part + "ID"]);
					int lv = item == null ? 0 : (int)item[part + "BuildUpLV"];
					JToken up = gear == null ? null : state["answers"]["1100"]["buildUpData"].FirstOrDefault(b =>
						(int)b["itemLicenseID"] == (int)gear["licenseID"] && (int)b["itemGrade"] == (int)gear["grade"] && (int)b["buildUpLV"] == lv);
					JObject fiber = up == null ? null : Items(inven, "fiber").Children<JObject>().FirstOrDefault(f => (long)f["itemID"] == (long)up["fiberID"]);
					if (up == null || lv >= 11)
						a = Ret(2);
					else if ((long)info["userGold"] < (long)up["buildUpPrice"])
						a = Ret(3);
					else if (fiber == null || (long)fiber["amount"] < (long)up["fiberCount"])
						a = Ret(4);
					else
					{
						Pay(info, 1, (long)up["buildUpPrice"]);
						fiber["amount"] = (long)fiber["amount"] - (long)up["fiberCount"];
						item[part + "BuildUpLV"] = lv + 1;
						dirty = true;
						a = Ret(1, Wallet(info, new JObject { ["fiberData"] = inven["fiberData"] }));
					}
					return;
				}
				case 1305: // throw away a lure or a bait: 2 no such item
				{
					JObject item = Item(inven, part, (long)q["invenIDX"]);
					if (item == null || (part != "lure" && part != "bait"))
						a = Ret(2);
					else
					{
						item.Remove();
						dirty = true;
						a = Ret(1);
					}
					return;
				}
				case 1306: // expand the rod, line or lure bag by 5 slots, paid as the function store's goods 2 says: 3 not enough, 91 old store version
				{
					JObject store = (JObject)state["answers"]["1702"];
					JToken goods = store["data"].First(g => (int)g["goodsID"] == 2);
					if ((int?)q["storeVer"] != (int)store["storeVer"])
						a = Ret(91);
					else if (part != "rod" && part != "line" && part != "lure")
						a = Ret(2, Wallet(info));
					else if (!Pay(info, (int)goods["paySortID"], (long)goods["payAmount"]))
						a = Ret(3, Wallet(info));
					else
					{
						inven[part + "InvenSize"] = Math.Min((long)inven[part + "InvenSize"] + 5, (long)state["answers"]["1110"]["maxInventorySize"]);
						dirty = true;
						a = Ret(1, Wallet(info, new JObject { ["invenSize"] = inven[part + "InvenSize"] }));
					}
					return;
				}
				case 1310: // option change with a ticket (changeType 1 new kinds, 2 new values, 3 back to the options before): 2 no ticket left, 3 no such item
				{
					string ticket = new[] { null, "optionKindChange", "optionCountChange", "optionBackChange" }[Math.Clamp((int?)q["changeType"] ?? 0, 0, 3)];
					JObject item = part == "rod" || part == "line" || part == "lure" ? Item(inven, part, (long)q["invenIDX"]) : null;
					if (item == null || ticket == null)
						a = Ret(3);
					else if ((long)inven[ticket] <= 0)
						a = Ret(2);
					else
					{
						string[] names = part == "rod" ? new[] { "areaAddDMG", "rareFishAddDMG", "feverAddDMG", "pvpAddDMG", "bossFishAddDMG" }
							: part == "line" ? new[] { "crazyTEN", "crazyHPRecover", "rageTEN" } : new[] { "criticalRate", "criticalDMG", "hookSetDMG" };
						JObject now = new JObject();
						foreach (string n in names)
							now[n] = item[n];
						if (ticket == "optionBackChange")
						{
							if (item["lastOptions"] is JObject last)
								item.Merge(last);
						}
						else
						{
							string[] on = names.Where(n => (double)item[n] != 0).ToArray();
							string[] kinds = ticket == "optionKindChange" ? names.OrderBy(n => random.Next()).Take(on.Length).ToArray() : on;
							foreach (string n in names)
							{
								JToken r = state["optionRanges"].First(o => (string)o["option"] == n);
								item[n] = kinds.Contains(n) ? Math.Round((double)r["min"] + random.NextDouble() * ((double)r["max"] - (double)r["min"]), 1) : 0;
							}
						}
						item["lastOptions"] = now;
						inven[ticket] = (long)inven[ticket] - 1;
						dirty = true;
						JObject answer = new JObject();
						foreach (string n in names)
							answer[n] = item[n];
						a = Ret(1, answer);
					}
					return;
				}
				case 1311: // the tab was seen: its items are no longer new
					if (part != null)
						foreach (JToken i in Items(inven, part))
							i["checkNew"] = 0;
					dirty = true;
					a = Ret(1);
					return;
				case 1312: // fibers into fibers of the next grade, upgradeCount for one: 2 at the top grade, 3 not enough
				case 1313: // fishmeal into fishmeal of the next area, upgradeCount for one: 2 at the last, 3 not enough
				{
					string mat = num == 1312 ? "fiber" : "fishmeal";
					JObject have = Item(inven, mat, (long)q["invenIDX"]);
					long make = (long?)q["makeCount"] ?? 0;
					JToken row = have == null ? null : Row(mat + "Data", mat + "ID", (long)have["itemID"]);
					if (have == null || row == null || make <= 0)
						a = Ret(3);
					else if (Row(mat + "Data", mat + "ID", (long)have["itemID"] + 1) == null)
						a = Ret(2);
					else if ((long)have["amount"] < make * (long)row["upgradeCount"])
						a = Ret(3);
					else
					{
						have["amount"] = (long)have["amount"] - make * (long)row["upgradeCount"];
						AddStack(inven, mat, (uint)have["itemID"] + 1, make);
						dirty = true;
						a = Ret(1, new JObject { ["fiberData"] = inven["fiberData"], ["flourData"] = inven["flourData"], ["fishmealData"] = inven["fishmealData"] });
					}
					return;
				}
			}
		}
	}
}
