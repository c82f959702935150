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
			{
				if (num == 1501)
					a = Ret(99);
				return;
			}
			JObject info = (JObject)p["info"], quest = (JObject)p["quest"];
			if (num >= 1501 && num <= 1505)
				NewDay(quest);
			switch (num)
			{
				case 1501: // the player's quests
					a = Ret(1, quest);
					break;
				case 1502: // the tutorial quest's reward once it is done (state 1), else the main quest's once its count is reached: 2 not reached,
					// 3 energy full or 5 inventory full (the reward sent by mail); then the next quest, the license raised by its area
					bool tut = (int)quest["tutorialQuestState"] == 1;
					string kind = tut ? "tutorial" : "main";
					JArray table = (JArray)state["answers"]["1500"][kind + "QuestData"];
					JToken cur = table.FirstOrDefault(d => (long)d["questID"] == (long)quest[kind + "QuestID"]);
					int ret = 2;
					JObject reward = null;
					if (cur != null && (tut || (int)quest["mainQuestState"] != 2 && (int)quest["mainQuestCount"] >= (int)cur["fishCount"]))
					{
						int sort = (int)cur["rewardSortID"];
						long amount = (long)cur["rewardAmount"];
						if (sort == 3 && (long)info["energy"] + amount > (long)state["answers"]["1110"]["maxEnergy"])
							ret = 3;
						else
							reward = GiveSorted(p, sort, (long)cur["rewardItemID"], amount);
						if (reward == null)
						{
							ret = ret == 3 ? 3 : 5;
							SendLetter(p, "Quest reward", "Your quest reward.", sort, (long)cur["rewardItemID"], amount);
						}
						else
							ret = 1;
						JToken next = table.FirstOrDefault(d => (long)d["questID"] == (long)cur["questID"] + 1);
						quest[kind + "QuestState"] = next == null ? 2 : 0;
						if (next != null)
							quest[kind + "QuestID"] = next["questID"];
						if (!tut)
						{
							quest["mainQuestCount"] = 0;
							if (next != null && (long)next["areaID"] / 100 > (long)info["licenseID"]) // the license's last quest raises the license
								info["licenseID"] = (long)next["areaID"] / 100;
						}
						dirty = true;
					}
					a = Ret(ret, Wallet(info, new JObject { ["invenIDX"] = reward?["invenIDX"] ?? 0, ["userLV"] = info["userLV"], ["licenseID"] = info["licenseID"] }));
					foreach (string k in new[] { "tutorialQuestID", "tutorialQuestState", "mainQuestID", "mainQuestCount", "mainQuestState" })
						a[k] = quest[k];
					break;
				case 1503: // a daily quest's progress (questID 1..15), up to its count
					int di = (int?)q["questID"] - 1 ?? -1;
					JArray daily = (JArray)quest["dailyQuest"];
					if (di >= 0 && di < daily.Count && (int)daily[di] >= 0 && (int)daily[di] < (int)state["dailyQuestCount"][di])
					{
						daily[di] = (int)daily[di] + 1;
						dirty = true;
					}
					a = Ret(1, new JObject { ["dailyQuest"] = daily });
					break;
				case 1504: // a daily quest's reward, once a day: 3 not reached or taken; every 5th, 10th and 15th reward: attendance, then energy by mail (2)
					int ri = (int?)q["questID"] - 1 ?? -1;
					JArray dq = (JArray)quest["dailyQuest"];
					if (ri < 0 || ri >= dq.Count || (int)dq[ri] < (int)state["dailyQuestCount"][ri])
					{
						a = Ret(3, new JObject { ["dailyQuestStep"] = quest["dailyQuestStep"] });
						break;
					}
					dq[ri] = -1;
					int step = (int)quest["dailyQuestStep"] + 1;
					quest["dailyQuestStep"] = step;
					if (step == 5)
						quest["attendCount"] = (int)quest["attendCount"] + 1;
					if (step == 10 || step == 15)
						SendLetter(p, "Daily quests", "Your daily quest reward.", 3, 0, (long)quest[step == 10 ? "dailyRewardEnergy1" : "dailyRewardEnergy2"]);
					dirty = true;
					a = Ret(step == 10 || step == 15 ? 2 : 1, new JObject { ["dailyQuestStep"] = step });
					break;
				case 1505: // the hidden quest done: its reward by mail; 2 not today's quest, 3 done already
					JToken hidden = state["hiddenQuestData"].FirstOrDefault(h => (long)h["questID"] == (long)quest["hiddenQuestID"]);
					if (hidden == null || (long?)q["questID"] != (long)quest["hiddenQuestID"])
						a = Ret(2);
					else if ((int)quest["hiddenQuestState"] == 2)
						a = Ret(3);
					else
					{
						quest["hiddenQuestState"] = 2;
						SendLetter(p, "Hidden quest", "Your hidden quest reward.", (int)hidden["rewardSortID"], (long)hidden["rewardItemID"], (long)hidden["rewardAmount"]);
						dirty = true;
						a = Ret(1);
					}
					break;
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

		// The daily quests and today's hidden quest start again at dayInitTime (the next midnight).
		void NewDay(JObject quest)
		{
			long next = new System.DateTimeOffset(System.DateTime.UtcNow.Date.AddDays(1)).ToUnixTimeMilliseconds();
			if (quest["dailyInitTime"] != null && Now >= (long)quest["dailyInitTime"])
			{
				quest["dailyQuest"] = new JArray(Enumerable.Repeat(0, ((JArray)quest["dailyQuest"]).Count));
				quest["dailyQuestStep"] = 0;
				quest["hiddenQuestState"] = 0;
			}
			if ((long?)quest["dailyInitTime"] != next)
			{
				quest["dailyInitTime"] = next;
				dirty = true;
			}
		}

		// A letter with one item in the player's mailbox.
		void SendLetter(JObject p, string title, string text, int sort, long id, long amount)
		{
			JObject mail = (JObject)p["mail"];
			long l = mail["letterData"].Select(x => (long)x["letterIDX"]).DefaultIfEmpty(0).Max() + 1;
			long i = mail["itemData"].Select(x => (long)x["itemIDX"]).DefaultIfEmpty(0).Max() + 1;
			((JArray)mail["letterData"]).Add(new JObject { ["letterIDX"] = l, ["letterType"] = 1, ["checkRead"] = 0, ["title"] = title, ["document"] = text, ["shortCut"] = "",
				["deleteTime"] = Now + 30L * 24 * 3600 * 1000 });
			((JArray)mail["itemData"]).Add(new JObject { ["itemIDX"] = i, ["letterIDX"] = l, ["sortID"] = sort, ["itemID"] = id, ["buildUpLV"] = 1, ["option1ID"] = 0,
				["option1Value"] = 0, ["option2ID"] = 0, ["option2Value"] = 0, ["option3ID"] = 0, ["option3Value"] = 0, ["amount"] = amount, ["received"] = 0 });
		}

		// Gives the player an item of any kind (the sortID of SortID); the fields GotchaResult reads, or null if its inventory is full.
		JObject GiveSorted(JObject p, int sort, long id, long amount, int buildUp = 1)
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
