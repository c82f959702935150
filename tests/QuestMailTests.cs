/*
 * Plays quest screens and the mailbox through Player.Play, as the seed players Ren and Mira or as
 * a new guest, then checks printed labels and the stored server-state.json. Stored picks a player
 * from that file after a run, either by name or as the last one, which the guest tests use for the
 * player they just joined. Some tests run the game twice on one folder and edit the stored file in
 * between, to end a day or shrink an inventory, so the second run starts from that edited state.
 */
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;
using static Player;

// Quests and mail, played from the lobby.
public class QuestMailTests
{
	const string OpenMail = "tap MailBtn\nwait 3\n";

	// The stored player of that name, or the newest.
	static JObject Stored(string dir, string name = null)
	{
		JToken players = JObject.Parse(File.ReadAllText(Path.Combine(dir, "server-state.json")))["players"];
		// With no name it takes Last, otherwise First by userName, which throws if no player has
		// that name.
		return (JObject)(name == null ? players.Last : players.First(p => (string)p["userName"] == name));
	}

	const string Ren = "ren.google"; // the seed player whose first main quest and two daily quests are done
	/// <summary>
	/// Like Player.Download but with a longer final wait before the first tap.
	/// </summary>
	const string Lobby = "wait 8\ntap okButton\nwait 11\n";

	[Fact]
	public void MainQuestRewardIsGivenAndTheNextQuestComes()
	{
		string dir = NewDataDir();
		// Shows the quest list, takes the main reward, then shows the list again.
		string output = Play(dir, Lobby + "tap QuestBtn\nwait 3\nshow\ntap getrewardBtn\nwait 3\nshow\n", Ren);
		Assert.Equal("1500", Label(output, "TopUserInfo(Clone)/userInfo/goldLabel"));
		Assert.Equal("Largemouth Bass", Label(output, "licenseQuest/grid/00/fishinfo/fishName"));
		Assert.Equal("0/3", Label(output, "licenseQuest/grid/00/progressLb"));
		// Searched only after the last gold label, so it is the new quest that offers its
		// shortcut.
		Assert.Contains("licenseQuest/grid/00/shortcutBtn", output.Substring(output.LastIndexOf("goldLabel")));
		JObject quest = (JObject)Stored(dir, "Ren")["quest"];
		// The next main quest is 2 with state 0, matching the 0/3 progress shown.
		Assert.Equal(2, (int)quest["mainQuestID"]);
		Assert.Equal(0, (int)quest["mainQuestState"]);
	}

	[Fact]
	public void QuestGoButtonsEnterFishingAtTheQuestsArea()
	{
		const string Mira = "mira.google", Info = "QuestInfoPopup(Clone)/questinfo/fishinfo/fishName";
		// from the lobby's quests: the quest's area (Stone Rapids, 201) and its quest info on the casting screen
		string output = Play(NewDataDir(), Lobby + "tap QuestBtn\nwait 3\ntap licenseQuest/grid/00/shortcutBtn\nwait 8\nshow\n", Mira);
		Assert.Equal("Giant Catfish", Label(output, Info));
		// from the casting screen of another area (101): its quick quest info's go button
		output = Play(NewDataDir(), Lobby + "tap MapSelectBtn\nwait 3\ntap 100/sub1\nwait 2\ntap EnterBtn\nwait 8\nshow\n"
			+ "tap castingReady/quickMainQuestInfo/shortcutBtn\nwait 8\nshow\n", Mira);
		// IndexOf returns -1 if the label never appears, and Substring then throws, so the first
		// show must print it.
		int second = output.IndexOf("FishingResult/fishPoint"); // the end of the first show
		Assert.Contains("castingReady/quickMainQuestInfo/shortcutBtn", output.Substring(0, second));
		// Before the shortcut, only the quick info is shown, not the quest popup.
		Assert.DoesNotContain("QuestInfoPopup", output.Substring(0, second));
		Assert.Equal("Giant Catfish", Label(output, Info));
	}

	[Fact]
	public void DailyRewardIsTakenOnceADay()
	{
		string dir = NewDataDir();
		string open = "tap DailyQuestBtn\nwait 3\nshow\n";
		// The first run takes d01's reward. Its output is not checked, only the state it stores.
		Play(dir, Lobby + open + "tap d01/completeBtn\nwait 3\n", Ren);
		// A second run on the same folder on the same day: d01 must show as cleared and offer no
		// reward button.
		string sameDay = Play(dir, "wait 8\n" + open, Ren);
		Assert.Contains("dailyQuest/d01/clear", sameDay);
		Assert.DoesNotContain("dailyQuest/d01/completeBtn", sameDay);
		string file = Path.Combine(dir, "server-state.json");
		JObject state = JObject.Parse(File.ReadAllText(file));
		JObject quest = (JObject)state["players"].First(p => (string)p["userName"] == "Ren")["quest"];
		// One reward taken moves dailyQuestStep to 1.
		Assert.Equal(1, (int)quest["dailyQuestStep"]);
		quest["dailyInitTime"] = 1; // the day is over
		File.WriteAllText(file, state.ToString());
		// With dailyInitTime moved into the past, the next run resets the dailies, and d01 reads
		// 0/1 again.
		string nextDay = Play(dir, "wait 8\n" + open, Ren);
		Assert.Equal("0/1", Label(nextDay, "dailyQuest/d01/conditionLb"));
		Assert.DoesNotContain("dailyQuest/d01/clear", nextDay);
	}

	[Fact]
	public void MailIsReadItsRodTakenIntoTheInventoryAndALetterDeleted()
	{
		string dir = NewDataDir();
		// A new guest reads letter 001's first item detail and receives it, then opens letter 003
		// and deletes it.
		string output = Play(dir, JoinAsGuest + OpenMail + "show\ntap 001/OpenBtn\nwait 2\ntap DetailBtn0\nwait 2\nshow\ntap ReceiveBtn\nwait 1\nshow\nwait 1\n"
			+ "tap ItemMailPopup(Clone)/BackBtn\nwait 1\ntap 003/OpenBtn\nwait 2\ntap DumpBtn\nwait 2\nshow\n");
		Assert.Equal("Carbon Rod", Label(output, "RodLineDetailPopup(Clone)/rodlistitem/rodName"));
		Assert.Equal("You got Carbon Rod!", Label(output, "ToastManager/toast/mentLb"));
		Assert.Contains("ItemMailPopup(Clone)/slot0/receiveMark", output);
		// Three letters are left after the deletion, the same count the stored letterData holds.
		Assert.Equal("3", Label(output, "MailUI(Clone)/mailcount"));
		JObject p = Stored(dir);
		Assert.Contains(p["inven"]["rodData"], r => (int)r["rodID"] == 2);
		Assert.Equal(3, p["mail"]["letterData"].Count());
		// The Gear box letter is stored with checkRead 1.
		Assert.Equal(1, (int)p["mail"]["letterData"].First(l => (string)l["title"] == "Gear box")["checkRead"]);
	}

	[Fact]
	public void MailItemTakenTwiceIsGivenOnce()
	{
		string dir = NewDataDir();
		// The item is received on its own and then again through allgetBtn on the same letter, so
		// the rod must not be given a second time.
		Play(dir, JoinAsGuest + OpenMail + "tap 001/OpenBtn\nwait 2\ntap DetailBtn0\nwait 2\ntap ReceiveBtn\nwait 2\ntap allgetBtn\nwait 3\n");
		JObject inven = (JObject)Stored(dir)["inven"];
		// Three rods and three lines, and the last lure's amount is 10.
		Assert.Equal(3, inven["rodData"].Count());
		Assert.Equal(3, inven["lineData"].Count());
		Assert.Equal(10, (int)inven["lureData"].Last["amount"]);
	}

	[Fact]
	public void MailRodComesAtItsFirstLevelAndIsUpgraded()
	{
		string dir = NewDataDir();
		// Takes letters 002 and 001 with allgetBtn, then in the inventory closes the help and
		// upgrades rod 002 with gold.
		string output = Play(dir, JoinAsGuest + OpenMail + "tap 002/OpenBtn\nwait 2\ntap allgetBtn\nwait 3\ntap ItemMailPopup(Clone)/BackBtn\nwait 1\ntap 001/OpenBtn\nwait 2\n"
			+ "tap allgetBtn\nwait 3\ntap ItemMailPopup(Clone)/BackBtn\nwait 1\ntap MailUI(Clone)/BackBtn\nwait 2\ntap InvenBtn\nwait 3\ntap HelpBackBtn\n"
			+ "tap rodGrid/002\nwait 1\ntap rodLineInfoPopup/upgradeButton\nwait 2\ntap GoldUpgradeBtn\nwait 3\nshow\n");
		// Shown as +1 and stored as rodBuildUpLV 2, so a rod that arrives at level 1 has gone up
		// one step.
		Assert.Equal("+1", Label(output, "rodGrid/002/body/normborder/normbuildupLb"));
		Assert.Equal("500", Label(output, "TopUserInfo(Clone)/userInfo/goldLabel"));
		Assert.Equal(2, (int)Stored(dir)["inven"]["rodData"].Last["rodBuildUpLV"]);
	}

	[Fact]
	public void MailRodIsRefusedWhenTheRodInventoryIsFull()
	{
		string dir = NewDataDir();
		// The first run only joins, so the stored guest exists to be edited.
		Play(dir, JoinAsGuest);
		string file = Path.Combine(dir, "server-state.json");
		JObject state = JObject.Parse(File.ReadAllText(file));
		// A rod inventory size of 2 leaves no room, since the check below expects 2 rods already
		// stored.
		state["players"].Last["inven"]["rodInvenSize"] = 2;
		File.WriteAllText(file, state.ToString());
		string output = Play(dir, "wait 8\n" + OpenMail + "tap 001/OpenBtn\nwait 2\ntap DetailBtn0\nwait 2\ntap ReceiveBtn\nwait 2\nshow\n");
		Assert.Contains("mentLb \"Your inventory is full.\"", output);
		JObject p = Stored(dir);
		Assert.Equal(2, p["inven"]["rodData"].Count());
		// The mailed item with sortID 11 stays unreceived.
		Assert.Equal(0, (int)p["mail"]["itemData"].First(i => (int)i["sortID"] == 11)["received"]);
	}
}
