// Quests and mail: the player's quests (1501-1504) and the mailbox's letters and items (1601-1604).
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public partial class Server
	{
		partial void QuestMail(int num, JObject p, JObject q, ref JObject a)
		{
			if (p == null)
				return;
			JObject info = (JObject)p["info"];
			switch (num)
			{
				case 1601: // take a mail item: 2 no such letter or item, 3 already taken, 4 energy would pass the most, 5 inventory full
					JObject item = p["mail"]["itemData"].Children<JObject>().FirstOrDefault(i => (long)i["itemIDX"] == (long?)q["itemIDX"]);
					if (item == null)
						a = Ret(2);
					else if ((int)item["received"] == 1)
						a = Ret(3);
					else if ((int)item["sortID"] == 3 && (long)info["energy"] + (long)item["amount"] > (long)state["answers"]["1110"]["maxEnergy"])
						a = Ret(4);
					else
					{
						JObject got = GiveSorted(p, (int)item["sortID"], (long)item["itemID"], (long)item["amount"], (int)item["buildUpLV"]);
						if (got == null)
							a = Ret(5);
						else
						{
							item["received"] = 1;
							foreach (string k in new[] { "option1ID", "option1Value", "option2ID", "option2Value", "option3ID", "option3Value" })
								got[k] = item[k];
							dirty = true;
							a = Ret(1, Wallet(info, got));
						}
					}
					break;
				case 1602: // delete a letter
					long lidx = (long)q["letterIDX"];
					JObject mail = (JObject)p["mail"];
					mail["letterData"] = new JArray(mail["letterData"].Where(l => (long)l["letterIDX"] != lidx));
					mail["itemData"] = new JArray(mail["itemData"].Where(i => (long)i["letterIDX"] != lidx));
					dirty = true;
					a = Ret(1);
					break;
				case 1603: // read a letter
					foreach (JToken l in p["mail"]["letterData"].Where(l => (long)l["letterIDX"] == (long)q["letterIDX"]))
						l["checkRead"] = 1;
					dirty = true;
					a = Ret(1);
					break;
				case 1604: // any unread letter
					a = Ret(1, new JObject { ["checkNew"] = p["mail"]["letterData"].Any(l => (int)l["checkRead"] == 0) ? 1 : 0 });
					break;
			}
		}

		// Gives the player an item of any kind (the sortID of SortID); the fields GotchaResult reads, or null if its inventory is full.
		JObject GiveSorted(JObject p, int sort, long id, long amount, int buildUp = 0)
		{
			JObject info = (JObject)p["info"], inven = (JObject)p["inven"];
			JObject got = new JObject { ["sortID"] = sort, ["itemID"] = id, ["itemAmount"] = amount, ["invenIDX"] = 0 };
			JObject data = (JObject)state["answers"]["1100"];
			long idx = inven.Properties().Where(x => x.Value is JArray && x.Name.EndsWith("Data")).SelectMany(x => x.Value.Children<JObject>())
				.Select(r => (long?)(r["rodIDX"] ?? r["lineIDX"] ?? r["lureIDX"] ?? r["baitIDX"] ?? r["othersIDX"]) ?? 0).DefaultIfEmpty(0).Max() + 1;
			switch (sort)
			{
				case 1: case 2: case 3:
					Pay(info, sort, -amount);
					break;
				case 4:
					info["userEXP"] = (long)info["userEXP"] + amount;
					break;
				case 7:
					if (!inven["recipeList"].Any(r => (long)r == id))
						((JArray)inven["recipeList"]).Add(id);
					break;
				case 8:
					p["guild"]["guildCoin"] = (long)p["guild"]["guildCoin"] + amount;
					break;
				case 11: case 12: case 13: // rod, line, lure: a new row
					string g = sort == 11 ? "rod" : sort == 12 ? "line" : "lure";
					JArray rows = (JArray)inven[g + "Data"];
					if (rows.Count >= (int)inven[g + "InvenSize"])
						return null;
					JObject row = new JObject { [g + "IDX"] = idx, [g + "ID"] = id, ["checkNew"] = 1 };
					if (sort == 13)
						row["amount"] = amount;
					else
					{
						JToken d = data[g + "Data"].FirstOrDefault(r => (long)r[g + "ID"] == id);
						row[g + "EDR"] = d?["baseEDR"] ?? 100;
						row[g + "BuildUpLV"] = buildUp;
					}
					rows.Add(row);
					got["invenIDX"] = idx;
					break;
				case 14: case 20: case 24: case 25: // bait, fiber, flour, fishmeal: added to the row of that item
					string k = sort == 14 ? "baitData" : sort == 20 ? "fiberData" : sort == 24 ? "flourData" : "fishmealData";
					string idKey = sort == 14 ? "baitID" : "itemID";
					JObject have = inven[k].Children<JObject>().FirstOrDefault(r => (long)r[idKey] == id);
					if (have == null)
					{
						have = new JObject { [sort == 14 ? "baitIDX" : "othersIDX"] = idx, [idKey] = id, ["amount"] = 0, ["checkNew"] = 1 };
						((JArray)inven[k]).Add(have);
					}
					have["amount"] = (long)have["amount"] + amount;
					got["invenIDX"] = have[sort == 14 ? "baitIDX" : "othersIDX"];
					break;
				case 21: case 22: case 23:
					string t = sort == 21 ? "optionKindChange" : sort == 22 ? "optionCountChange" : "optionBackChange";
					inven[t] = (long)inven[t] + amount;
					break;
			}
			return got;
		}
	}
}
