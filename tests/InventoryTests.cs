/*
 * Plays inventory, gear, bait and shop flows as a guest or as Mira, and checks the shown labels
 * and the saved state. Tests that need a different starting state play one Download start, edit
 * server-state.json as text (MiraWith) or as JSON, then run again on the same folder with a script
 * that begins with a wait instead of Download. Asserts that care about a later moment cut the
 * output after the last occurrence of a marker text.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using Xunit;
using static Player;

// The inventory and gear, played through the start from the lobby's inventory button.
public class InventoryTests
{
	/// <summary>
	/// Opens the inventory and closes its help screen, which is shown first.
	/// </summary>
	const string Inven = "tap InvenBtn\nwait 3\ntap HelpBackBtn\nwait 1\n";

	[Fact]
	public void EquipTheOtherRod()
	{
		string dir = NewDataDir();
		// Shows the inventory first and then selects row 001, which is the Carbon Rod.
		string output = Play(dir, JoinAsGuest + Inven + "show\ntap rodGrid/001\nwait 1\ntap rodLineInfoPopup/equipButton\nwait 2\nshow\n");
		Assert.Equal("Carbon Rod", Label(output, "rodLineInfoPopup/rodinfo/rodName"));
		// Only the output after the last "Equipped." message is searched, so the equip mark must
		// be present after equipping.
		Assert.Contains("InventoryUI(Clone)/rodGrid/001/rodEquip", output.Substring(output.LastIndexOf("Equipped.")));
		Assert.Contains("\"onRodIDX\": 8", File.ReadAllText(Path.Combine(dir, "server-state.json")));
	}

	[Fact]
	public void SellALureButNotTheEquippedOne()
	{
		string dir = NewDataDir();
		// Sells lure 001, then tries to sell lure 000, which is equipped; that second attempt must
		// open no dump popup.
		string output = Play(dir, Download + "wait 3\n" + Inven + "tap tabs/lure\nwait 1\ntap lureGrid/001\nwait 1\ntap lureInfoPopup/dumpButton\nwait 2\ntap dumpBtn\nwait 2\n"
			+ "tap lureGrid/000\nwait 1\ntap lureInfoPopup/dumpButton\nwait 2\nshow\n", "mira.google");
		Assert.DoesNotContain("lureGrid/001/body", output);
		Assert.Contains("lureGrid/000/lureEquip", output);
		Assert.DoesNotContain("DumpPopup", output);
		string state = File.ReadAllText(Path.Combine(dir, "server-state.json"));
		// Lure 11 is gone from the state, while the equipped lure 3 is kept.
		Assert.DoesNotContain("\"lureIDX\": 11", state);
		Assert.Contains("\"lureIDX\": 3", state);
	}

	/// <summary>
	/// Opens the upgrade popup for the first rod and upgrades it once with gold.
	/// </summary>
	const string UpgradeFirstRod = "tap rodGrid/000\nwait 1\ntap rodLineInfoPopup/upgradeButton\nwait 2\nshow\ntap GoldUpgradeBtn\nwait 3\nshow\n";

	[Fact]
	public void UpgradeARodPaysGoldAndFibersThenLacksFibers()
	{
		string dir = NewDataDir();
		// A second gold upgrade is tried and refused for lack of Silk Fiber.
		string output = Play(dir, Download + "wait 3\n" + Inven + UpgradeFirstRod + "tap GoldUpgradeBtn\nwait 2\nshow\n", "mira.google");
		Assert.Equal("+2", Label(output, "rodGrid/000/body/normborder/normbuildupLb"));
		// One upgrade costs 1000 gold: 123450 - 1000 = 122450.
		Assert.Equal("122450", Label(output, "TopUserInfo(Clone)/userInfo/goldLabel"));
		Assert.Equal("2", Label(output, "UpgradePopup(Clone)/txtMyFiberCount"));
		Assert.Equal("Not enough Silk Fiber.", Label(output, "PopupComponent(Clone)/text"));
		// One successful upgrade takes the saved level from 2 to 3; the refused second tap adds
		// nothing.
		Assert.Contains("\"rodBuildUpLV\": 3", File.ReadAllText(Path.Combine(dir, "server-state.json")));
	}

	// The stored state after Mira's first start, with one text replaced.
	static string MiraWith(string from, string to)
	{
		string dir = NewDataDir();
		Play(dir, Download, "mira.google");
		string state = Path.Combine(dir, "server-state.json");
		// Replace changes nothing if the exact text is absent, and the test then runs on the
		// unchanged state.
		File.WriteAllText(state, File.ReadAllText(state).Replace(from, to));
		return dir;
	}

	[Fact]
	public void UpgradeWithTooLittleGoldIsRefused()
	{
		string dir = MiraWith("\"userGold\": 123450", "\"userGold\": 500");
		string state = Path.Combine(dir, "server-state.json");
		// The folder already holds Mira's state, so the script starts with a plain wait instead of
		// Download.
		string output = Play(dir, "wait 8\n" + Inven + UpgradeFirstRod, "mira.google");
		Assert.Equal("Not enough gold. Go to the shop?", Label(output, "PopupComponent(Clone)/text"));
		Assert.Equal("500", Label(output, "TopUserInfo(Clone)/userInfo/goldLabel"));
		// The refused upgrade leaves the saved level at 2.
		Assert.Contains("\"rodBuildUpLV\": 2", File.ReadAllText(state));
	}

	[Fact]
	public void UpgradeARodPastPlus3()
	{
		// Starts the rod at level 4, so a single upgrade goes from +4 to +5.
		string dir = MiraWith("\"rodBuildUpLV\": 2", "\"rodBuildUpLV\": 4");
		string output = Play(dir, "wait 8\n" + Inven + UpgradeFirstRod, "mira.google");
		Assert.Equal("+4", Label(output, "rodGrid/000/body/normborder/normbuildupLb"));
		Assert.Equal("+5", Label(output, "UpgradePopup(Clone)/afterNormal/afterRodLine/upgradeLabel"));
		Assert.Contains("\"rodBuildUpLV\": 5", File.ReadAllText(Path.Combine(dir, "server-state.json")));
	}

	[Fact]
	public void BuySeveralFlourWithTheCountSlider()
	{
		// Drags the count slider before buying several flour at once.
		string output = Play(NewDataDir(), Download + "wait 3\n" + Inven + "tap tabs/baitmat\nwait 1\ntap flour1/buyBtn\nwait 2\nhold countSlider 0.1 5 0\nshow\ntap BuyBtn\nwait 3\nshow\n", "mira.google");
		Assert.Equal("250", Label(output, "FlourBuyPopup(Clone)/chargeLb"));
		Assert.Equal("13", Label(output, "flour1/amountLb"));
		// 123450 - 250 = 123200, which is the charge shown in the popup.
		Assert.Equal("123200", Label(output, "TopUserInfo(Clone)/userInfo/goldLabel"));
	}

	[Fact]
	public void FlourWithTooLittleGoldAsksForTheShopAndItsPopupStillCloses()
	{
		string output = Play(MiraWith("\"userGold\": 123450", "\"userGold\": 10"), "wait 8\n" + Inven + "tap tabs/baitmat\nwait 1\ntap flour1/buyBtn\nwait 2\ntap BuyBtn\nwait 1\nshow\n"
			+ "tap noButton\nwait 1\ntap FlourBuyPopup(Clone)/BackBtn\nwait 2\nshow\n", "mira.google");
		Assert.Equal("Not enough gold. Go to the shop?", Label(output, "PopupComponent(Clone)/text"));
		// After the last "Go to the shop?" text, no FlourBuyPopup appears in later dumps, so the
		// popup closed after noButton.
		Assert.DoesNotContain("FlourBuyPopup", output.Substring(output.LastIndexOf("Go to the shop?")));
	}

	[Fact]
	public void ExpandingTheLureBagAddsOnlyItsNewSlots()
	{
		string output = Play(NewDataDir(), Download + "wait 3\n" + Inven + "tap tabs/lure\nwait 1\ntap lureGrid/999\nwait 1\ntap yesButton\nwait 2\nshow\n", "mira.google");
		// Expanding the bag gives 9 slots, and exactly 9 grid cells with a background are drawn.
		Assert.Equal("2/9", Label(output, "InventoryUI(Clone)/invenCount"));
		// The "bg " pattern with a trailing space counts each slot's background line once.
		Assert.Equal(9, Regex.Matches(output, @"lureGrid/\d{3}/bg ").Count);
	}

	[Fact]
	public void OptionChangeWithoutATicketIsRefused()
	{
		string output = Play(NewDataDir(), JoinAsGuest + Inven + "tap rodGrid/001\nwait 1\ntap rodLineInfoPopup/optionButton\nwait 2\ntap OptionChangeBtn\nwait 2\ntap ConfirmBtn\nwait 2\nshow\n");
		Assert.Equal("Not enough Option Change Ticket.", Label(output, "PopupComponent(Clone)/text"));
		Assert.DoesNotContain("OptionChangeResultPopup", output);
	}

	// Mira enters Reed Bank (101) from the map and opens the bait list from the casting screen's bait button.
	const string BaitList = Download + "wait 3\ntap ServerNoticePopup(Clone)/CloseBtn\nwait 2\ntap MapSelectBtn\nwait 3\ntap 100/sub1\nwait 2\ntap EnterBtn\nwait 8\n"
		+ "tap castingReady/BaitBtn\nwait 3\n";
	/// <summary>
	/// Opens the recipe list and starts making recipe 001, Worm Dough.
	/// </summary>
	const string MakeWormDough = "tap MakeBtn\nwait 2\ntap 001/openRecipe/MakingBaitBtn\nwait 1\n";

	[Fact]
	public void MakeABaitFinishItWithJewelsAndUseItForTheCasts()
	{
		string dir = NewDataDir();
		// Speeds up the making with jewels, uses the bait, and then casts once.
		string output = Play(dir, BaitList + MakeWormDough + "show\ntap remainTime/BoostBtn\nwait 1\ntap yesButton\nwait 3\ntap grid/001/UseBtn\nwait 3\nshow\n"
			+ "hold BowController 0.1 0 300\nwait 5\n", "mira.google");
		Assert.Equal("Worm Dough", Label(output, "baitMakeItem/makingInfo/baitNameLb"));
		Assert.Equal("Worm Dough", Label(output, "baitUseInfo/useBaitListItem/baitNameLb"));
		Assert.Equal("3/3", Label(output, "baitUseInfo/baitEffectCountLb"));
		// After the last casting screen dump, the bait button is gone because a bait is now in
		// use.
		Assert.DoesNotContain("castingReady/BaitBtn", output.Substring(output.LastIndexOf("castingReady/BackBtn")));
		JObject mira = (JObject)JObject.Parse(File.ReadAllText(Path.Combine(dir, "server-state.json")))["players"].First(p => (string)p["userName"] == "Mira");
		Assert.Equal(316, (int)mira["info"]["userJewel"]);
		Assert.Equal(1, (int)mira["useBaitID"]);
		Assert.Equal(2, (int)mira["remainBaitEffect"]); // the cast took one
		Assert.NotNull(mira["catch"]);
		Assert.Equal(12, (int)mira["inven"]["baitData"][0]["amount"]);
		Assert.Empty(mira["inven"]["makingBaitData"]);
		// Making the bait took flour, leaving 7.
		Assert.Equal(7, (int)mira["inven"]["flourData"][0]["amount"]);
	}

	[Fact]
	public void ReceiveAMadeBaitThenLackTheFlourForTheNext()
	{
		string dir = NewDataDir();
		Play(dir, Download, "mira.google");
		string path = Path.Combine(dir, "server-state.json");
		JObject state = JObject.Parse(File.ReadAllText(path));
		JObject inven = (JObject)state["players"].First(p => (string)p["userName"] == "Mira")["inven"];
		// Places one finished bait in the making list and sets flour to 0, so the next making
		// attempt lacks materials.
		inven["makingBaitData"] = new JArray(new JObject { ["baitID"] = 1, ["makingEndTime"] = 1000, ["areaID"] = 100 });
		inven["flourData"][0]["amount"] = 0;
		File.WriteAllText(path, state.ToString());
		// Reuses BaitList but swaps its Download prefix for a plain wait, because the folder was
		// already prepared.
		string output = Play(dir, BaitList.Replace(Download, "wait 8\n") + "tap endTime/ReceiveBtn\nwait 3\nshow\n" + MakeWormDough + "show\n", "mira.google");
		Assert.Equal("13", Label(output, "grid/001/amountLB"));
		Assert.Contains("mentLb \"Not enough bait materials.\"", output);
		// After the last recipe list dump, no making entry appears, so the refused making started
		// nothing.
		Assert.DoesNotContain("baitMakeItem/makingInfo/baitNameLb", output.Substring(output.LastIndexOf("RecipeListPopup")));
		inven = (JObject)JObject.Parse(File.ReadAllText(path))["players"].First(p => (string)p["userName"] == "Mira")["inven"];
		Assert.Empty(inven["makingBaitData"]);
		Assert.Equal(13, (int)inven["baitData"][0]["amount"]);
	}

	[Fact]
	public void BuyingALineIntoAFullLineBagIsRefused()
	{
		string dir = NewDataDir();
		Play(dir, Download, "mira.google");
		string path = Path.Combine(dir, "server-state.json");
		JObject state = JObject.Parse(File.ReadAllText(path));
		// Sets the line bag size to 2, which equals the lines Mira holds, so the bag is full.
		state["players"].First(p => (string)p["userName"] == "Mira")["inven"]["lineInvenSize"] = 2;
		File.WriteAllText(path, state.ToString());
		string output = Play(dir, "wait 11\ntap ServerNoticePopup(Clone)/CloseBtn\nwait 2\ntap ShopBtn\nwait 3\ntap LineTab\nwait 1\ntap grid/000/buybtn\nwait 1\ntap YesBtn\nwait 1\nshow\n", "mira.google");
		Assert.Equal("Your inventory is full.", Label(output, "toast/mentLb"));
		Assert.Equal("123450", Label(output, "TopUserInfo(Clone)/userInfo/goldLabel"));
		// Gold is unchanged and the saved line count is still 2, so the refused purchase took
		// nothing.
		Assert.Equal(2, JObject.Parse(File.ReadAllText(path))["players"].First(p => (string)p["userName"] == "Mira")["inven"]["lineData"].Count());
	}

	[Fact]
	public void RepairAWornLineWithTooLittleGoldAsksForTheShop()
	{
		string dir = NewDataDir();
		Play(dir, Download, "mira.google");
		string path = Path.Combine(dir, "server-state.json");
		JObject state = JObject.Parse(File.ReadAllText(path));
		JObject mira = (JObject)state["players"].First(p => (string)p["userName"] == "Mira");
		// A lineEDR of 5000 is shown as 50/100 endurance; the repair costs 5 gold and Mira has 3.
		mira["inven"]["lineData"][1]["lineEDR"] = 5000;
		mira["info"]["userGold"] = 3;
		File.WriteAllText(path, state.ToString());
		string output = Play(dir, "wait 11\ntap ServerNoticePopup(Clone)/CloseBtn\nwait 2\n" + Inven + "tap tabs/line\nwait 1\ntap lineGrid/001\nwait 1\n"
			+ "tap rodLineInfoPopup/repairButton\nwait 1\nshow\ntap yesButton\nwait 3\nshow\n", "mira.google");
		Assert.Equal("50/100", Label(output, "rodLineInfoPopup/rodinfo/endurance"));
		Assert.Equal("5", Label(output, "PopupComponent(Clone)/currency/currencyAmount"));
		Assert.Equal("Not enough gold. Go to the shop?", Label(output, "PopupComponent(Clone)/text"));
		Assert.Equal("3", Label(output, "TopUserInfo(Clone)/userInfo/goldLabel"));
		Assert.Contains("\"lineEDR\": 5000", File.ReadAllText(path));
	}
}
