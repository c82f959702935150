using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using Xunit;
using static Player;

// Fishing from the lobby: the Battle scene, cast, hook, reel, the result; a loss; no energy left.
public class FishingTests
{
	const string Girl = "tap GirlTextBig(Clone)/body\ntap GirlTextBig(Clone)/body\nwait 1\n";
	// A new player's first fishing: the lobby's go-fishing tutorial, the tutorial quest, the casting tutorial.
	const string ToCasting = Girl + "tap GoBtn\nwait 8\nshow\ntap QuestInfoPopup(Clone)/BackBtn\nwait 2\n" + Girl + "tap CastingTutorial(Clone)/body\nwait 1\n";
	const string Hook = Girl + "tap HookTutorial(Clone)/body\nwait 1\nhold hookevent 0.2\nwait 4\n" + Girl + "tap ReelTutorial(Clone)/body\nwait 1\n";
	const string Mini = "tap GirlTextMini(Clone)/body\ntap GirlTextMini(Clone)/body\n";
	/// <summary>
	/// Sixteen reels, each followed by the two taps that close the guide's mini text.
	/// </summary>
	static readonly string Reel = string.Concat(Enumerable.Repeat("hold BattleUI(Clone)/reelController 0.3\nwait 0.3\n" + Mini, 16));

	// A joined guest whose stored player is then changed (the start's server-state.json), for a second start.
	static string JoinedWith(System.Action<JObject> change)
	{
		string dir = NewDataDir();
		Play(dir, JoinAsGuest);
		string path = Path.Combine(dir, "server-state.json");
		JObject state = JObject.Parse(File.ReadAllText(path));
		// The newly joined guest is taken as the last stored player.
		change((JObject)((JArray)state["players"]).Last);
		File.WriteAllText(path, state.ToString());
		return dir;
	}

	[Fact]
	public void NewPlayerCatchesAFishThroughTheTutorialsSeesItsStarsAndNewStampAndSellsIt()
	{
		string dir = NewDataDir();
		string output = Play(dir, JoinAsGuest + ToCasting + "hold touchBody 0.1 0 300\nwait 5\n" + Hook + Reel + "wait 3\n" + Girl
			+ "show\ntap ResultTutorial(Clone)/body/backbtn\nwait 1\ntap fishPoint\nwait 1\nshow\ntap SellBtn\nwait 4\nshow\ntap castingReady/BackBtn\nwait 8\nshow\n");
		Assert.Equal("1", Label(output, "castingReady/txtNeedEnergy"));
		Assert.Equal("Bluegill", Label(output, "PvEResult(Clone)/mainBody/fishInfo/fishName"));
		uint price = uint.Parse(Label(output, "PvEResult(Clone)/mainBody/fishInfo/price"));
		Assert.Equal("20", Label(output, "PvEResult(Clone)/mainBody/fishInfo/exp"));
		// the result's stars, one for each of the fish's, and the new stamp of a first catch
		string result = output.Split("ToastManager/topToastIcon").Last(s => s.Contains("PvEResult(Clone)/mainBody/fishInfo/fishName"));
		Assert.Equal(Regex.Matches(result, "fishInfo/st\\d").Count, Regex.Matches(result, "mainBody/stars/s\\d").Count);
		Assert.Contains("PvEResult(Clone)/mainBody/newPos/newPlayer", result);
		Assert.Contains("LobbyUI(Clone)/MainMenuUI", output.Substring(output.LastIndexOf("castingReady")));
		// the caught fish touched gives its price once more (1202), the sale its price
		Assert.Equal(price.ToString(), Label(output, "BattleUI(Clone)/winGetGoldLb"));
		// A guest starts with 1000 gold. With a price of 100 this is 1200.
		Assert.Equal((1000 + 2 * price).ToString(), Label(output, "TopUserInfo(Clone)/userInfo/goldLabel"));
		Assert.Equal("29", Label(output, "TopUserInfo(Clone)/userInfo/currenEnergyLabel"));
		// a second start: the tutorial quest shows done, its casting tutorial is not shown again
		output = Play(dir, "wait 8\n" + Girl + "tap GoBtn\nwait 8\nshow\n");
		Assert.Equal("Great, your first catch! Collect your reward.", Label(output, "QuestInfoPopup(Clone)/girlText"));
		Assert.DoesNotContain("CastingTutorial", output);
	}

	// A round of the second fight: the guide's texts, the crazy and fever tutorials' bodies, a flick down (fever), a reel with a flick up (a frenzy broken), the hints.
	const string Round = "tap GirlTextBig(Clone)/body\ntap GirlTextBig(Clone)/body\ntap CrazyTutorial(Clone)/body\ntap FeverTutorial(Clone)/body\nwait 0.5\n"
		+ "hold BattleUI(Clone)/reelController 0 0 -300\nhold BattleUI(Clone)/reelController 0.3 0 300\nwait 0.5\n" + Mini;

	[Fact]
	public void NewPlayersSecondFishThroughTheFeverAndCrazyTutorialsIsCaughtAndSold()
	{
		string output = Play(NewDataDir(), JoinAsGuest + ToCasting + "hold touchBody 0.1 0 300\nwait 5\n" + Hook + Reel + "wait 3\n" + Girl
			+ "tap ResultTutorial(Clone)/body/backbtn\ntap SellBtn\nwait 4\ntap QuestInfoPopup(Clone)/CompleteBtn\nwait 3\ntap QuestInfoPopup(Clone)/BackBtn\nwait 2\n" + Girl
			+ "show\nhold BowController 0.1 0 300\nwait 5\nhold BattleUI(Clone)/reelController 0.2\nwait 4\n" + string.Concat(Enumerable.Repeat(Round, 24)) + "wait 3\nshow\ntap SellBtn\nwait 4\nshow\n");
		// Gold is read before the last result, so the sale alone adds the price.
		uint gold = uint.Parse(Label(output.Substring(0, output.LastIndexOf("PvEResult")), "TopUserInfo(Clone)/userInfo/goldLabel"));
		uint price = uint.Parse(Label(output, "PvEResult(Clone)/mainBody/fishInfo/price"));
		Assert.Equal((gold + price).ToString(), Label(output, "TopUserInfo(Clone)/userInfo/goldLabel"));
		// No tutorial appears after the second result.
		Assert.DoesNotContain("Tutorial(Clone)", output.Substring(output.LastIndexOf("PvEResult")));
	}

	// A player past the tutorials (tutorial quests done, the battle's part tutorials seen on this device), changed as given.
	static string PastTutorials(System.Action<JObject> change)
	{
		string dir = JoinedWith(p => { p["quest"]["tutorialQuestID"] = 2; p["quest"]["tutorialQuestState"] = 2; p["quest"]["mainQuestID"] = 2; change(p); });
		// Marks the battle's part tutorials as seen in this data dir, which the stored player
		// alone doesn't cover.
		SeePartTutorials(dir);
		return dir;
	}

	[Fact]
	public void AutoFishingTurnsOnInTheFightOnceTheAutoGaugeIsFull()
	{
		// autoCount at the seed's fullAutoCount (5); a long line, so the fish is still on it when the button is touched
		string dir = PastTutorials(p => { p["info"]["autoCount"] = 5; p["inven"]["lineData"][0]["lineID"] = 2; p["inven"]["lineData"][0]["lineBuildUpLV"] = 20; });
		string output = Play(dir, "wait 8\ntap MapSelectBtn\nwait 3\ntap 100/sub1\nwait 2\ntap MapDetailPopup(Clone)/EnterBtn\nwait 8\n"
			+ "hold BowController 0.1 0 300\nwait 6\nshow\ntap autoBtnOff\nwait 0.1\nshow\n");
		// The last show starts at the last toast icon. So fight holds the earlier screens and auto
		// only the one after the tap.
		string fight = output.Substring(0, output.LastIndexOf("ToastManager/topToastIcon")), auto = output.Substring(fight.Length);
		Assert.Contains("BattleUI(Clone)/autoBtn/autoBtnOff", fight);
		Assert.Contains("BattleUI(Clone)/autoBtn/autoBtnOn", auto);
		Assert.DoesNotContain("autoBtnOff", auto);
	}

	// The jump practice's fish jumps every 3 s; its arrow's events open the swipe, here by the jump tutorial of a player who has not seen it.
	[Fact]
	public void AFishJumpingInThePracticeShowsTheJumpTutorialAtItsArrow()
	{
		string output = Play(NewDataDir(), Download + "wait 3\ntap MenuBtn\nwait 1\ntap PartTutoBtn\nwait 2\ntap JumpBtn\nwait 8\n" + Girl
			+ "tap JumpTutorial(Clone)/body\nwait 1\n" + Girl + "hold BowController 0.1 0 300\nwait 9\nshow\n", "mira.google");
		Assert.Equal("The fish is jumping!", Label(output, "GirlTextBig(Clone)/text"));
	}

	[Fact]
	public void LineBrokenByTensionLosesTheLureWhichJewelsRecoverAndGoldRepairs()
	{
		// past the first area's quest, the tension tutorial no longer stops the reel
		string dir = JoinedWith(p => p["quest"]["mainQuestID"] = 2);
		string output = Play(dir, "wait 8\n" + Girl + "tap GoBtn\nwait 8\nhold BowController 0.1 0 300\nwait 5\n" + Hook + Mini + Mini
			+ "hold BattleUI(Clone)/reelController 2\nwait 4\nshow\ntap RecoverBtn\nwait 2\nshow\n" + Girl + "tap castingReady/RepairBtn\ntap yesButton\nwait 3\nshow\n");
		// The old stack keeps 9. Recovery adds a separate stack (see the lure test below).
		Assert.Equal("9", Label(output, "FailPopup(Clone)/lureInfo/amount"));
		Assert.Equal("45", Label(output, "TopUserInfo(Clone)/userInfo/jewelLabel"));
		// the worn rod and line repaired for gold
		Assert.InRange(int.Parse(Label(output, "TopUserInfo(Clone)/userInfo/goldLabel")), 980, 999);
		Assert.Equal("Repair complete.", Label(output, "toast(Clone)/mentLb"));
	}

	[Fact]
	public void CastWithNoEnergyLeftAsksForTheEnergyShop()
	{
		string dir = JoinedWith(p => p["info"]["energy"] = 0);
		string output = Play(dir, "wait 8\n" + ToCasting + "hold touchBody 0.1 0 300\nwait 3\nshow\n");
		Assert.Equal("Not enough energy. Go to the shop?", Label(output, "PopupComponent(Clone)/text"));
		Assert.Equal("0", Label(output, "TopUserInfo(Clone)/userInfo/currenEnergyLabel"));
		// A refused cast never reaches a bite.
		Assert.DoesNotContain("GirlTextBig(Clone)/text \"A bite!", output);
	}

	[Fact]
	public void KeepingAFishInAFullTankExpandsItAndTheCatchLevelsUpMarksTheFishBookAndDoesTheHiddenQuest()
	{
		// Three fish of tank 100 fill it, so keeping a fourth asks for the expansion.
		JArray tank = new JArray(Enumerable.Range(1, 3).Select(i => new JObject { ["fishtankIDX"] = i, ["fishtankAreaID"] = 100, ["fishID"] = 1 }));
		// The stored exp of 90 is set so that this catch lifts the player to level 2, as asserted
		// below.
		string dir = JoinedWith(p => { p["info"]["userEXP"] = 90; p["aqua"]["fishData"] = tank; p["fishbook"]["fishbookData"] = new JArray();
			p["quest"]["hiddenQuest"] = new JArray(1, 0, 1, 2, 0, 1, 5, 0, 1); }); // today's hidden quest: conditions any catch meets
		string output = Play(dir, "wait 8\n" + ToCasting + "hold touchBody 0.1 0 300\nwait 5\n" + Hook + Reel + "wait 3\n" + Girl
			+ "tap ResultTutorial(Clone)/body/backbtn\nwait 1\nshow\ntap HiddenCompletePopup(Clone)/OkBtn\ntap aquaButton\nwait 2\nshow\ntap yesButton\nwait 4\nshow\n");
		Assert.Equal("Expand the Green Lake fish tank?", Label(output, "PopupComponent(Clone)/text"));
		Assert.Equal("2", Label(output, "LevelupPopup(Clone)/lv"));
		Assert.Equal("2", Label(output, "TopUserInfo(Clone)/userInfo/lvLabel"));
		Assert.Equal("0", Label(output, "TopUserInfo(Clone)/userInfo/goldLabel"));
		// the fish kept in the expanded tank as the aquarium reads it; the fish book's new entry due for its reward
		JObject p = (JObject)JObject.Parse(File.ReadAllText(Path.Combine(dir, "server-state.json")))["players"].Last;
		JObject kept = (JObject)p["aqua"]["fishData"].Last;
		Assert.Equal(4, p["aqua"]["fishData"].Count());
		Assert.Equal(2, (int)p["aqua"]["fishtankData"][0]["fishtankLV"]);
		// A kept fish grows one star above its own, capped at 5.
		Assert.Equal(System.Math.Min(5, (int)kept["fishStar"] + 1), (int)kept["growStar"]);
		JObject entry = (JObject)p["fishbook"]["fishbookData"].Single();
		// The new entry's best weight is the weight of this first catch.
		Assert.Equal((double)kept["fishWeight"], (double)entry["bestWeight"]);
		Assert.Equal(1, (int)entry["getReward"]);
		// the hidden quest met by the catch: done (1505), its popup, its reward by mail
		Assert.Equal("Break the fish's frenzy ??? times or more", Label(output, "HiddenCompletePopup(Clone)/q0/text"));
		Assert.Equal(2, (int)p["quest"]["hiddenQuestState"]);
		Assert.Equal("Hidden quest", (string)p["mail"]["letterData"].Last["title"]);
	}

	// Mira at Stone Rapids (her quest's sub-area) with gear that lands a fish in a few reels (as PvPChatTests gives her; a fish that still gets away is let go), and the wild Giant Catfish in her fish book as 1201 keeps it.
	[Fact]
	public void AWildFishIsCaughtAsWildAndCountsInItsFishBookAndCollectQuest()
	{
		string dir = MapTests.WithPlayer("mira.google", p =>
		{
			// Gear that lands a fish in a few reels (see the comment above the test).
			p["inven"]["rodData"][0]["rodBuildUpLV"] = 50;
			p["inven"]["lureData"][0]["hookSetDMG"] = 100;
			p["inven"]["lineData"][0]["crazyTEN"] = 100;
			((JArray)p["fishbook"]["fishbookData"]).Add(new JObject { ["fishID"] = 4, ["appearID"] = 2, ["bestWeight"] = 90.5, ["bestStar"] = 2, ["getReward"] = 1 });
		});
		SeePartTutorials(dir);
		// Both taps follow each cast, since it ends either in a result or in a loss.
		string cast = "hold BowController 0.1 0 300\nwait 3\n" + string.Concat(Enumerable.Repeat("hold BattleUI(Clone)/reelController 0.35 0 300\nwait 0.5\n", 20)) + "wait 3\nshow\ntap SellBtn\ntap FailPopup(Clone)/CloseBtn\nwait 4\n";
		string output = Play(dir, Download + "wait 3\ntap GoFishingBtn\nwait 8\ntap QuestInfoPopup(Clone)/BackBtn\nwait 1\n" + cast + cast + cast + "tap castingReady/BackBtn\nwait 8\n"
			+ "tap MenuBtn\nwait 1\ntap CollectBtn\nwait 3\ntap area2/AreaBtn\nwait 2\nshow\ntap AreaCollectPopup(Clone)/BackBtn\nwait 1\ntap area2/QuestBtn\nwait 2\ntap 000/getRewardBtn\nwait 3\n", "mira.google");
		// each result: the wild stamp on a Giant Catfish (appearance 2), on no other fish
		foreach (string result in output.Split("ToastManager/topToastIcon").Where(s => s.Contains("PvEResult(Clone)/mainBody/fishInfo/fishName")))
			Assert.Equal(result.Contains("mainBody/fishInfo/fishName \"Giant Catfish\""), result.Contains("appearStamp [bad_wild]"));
		Assert.Equal("Giant Catfish", Label(output, "AreaCollectPopup(Clone)/grid/000/fishName"));
		Assert.Contains("AreaCollectPopup(Clone)/grid/000/best/bestWeight", output);
		JObject mira = (JObject)JObject.Parse(File.ReadAllText(Path.Combine(dir, "server-state.json")))["players"].First(p => (string)p["userName"] == "Mira");
		Assert.Equal(1, (int)mira["collect"]["collectData"].First(c => (int)c["questID"] == 2)["rewardStep"]);
		// No Giant Catfish entry other than the wild one (appearance 2) was added.
		Assert.DoesNotContain(mira["fishbook"]["fishbookData"], b => (int)b["fishID"] == 4 && (int)b["appearID"] != 2);
	}

	[Fact]
	public void GoFishingInANewSessionEntersTheQuestsArea()
	{
		string output = Play(NewDataDir(), Download + "wait 3\ntap GoFishingBtn\nwait 8\nshow\n", "mira.google");
		Assert.Equal("Giant Catfish", Label(output, "QuestInfoPopup(Clone)/questinfo/fishinfo/fishName"));
		// The quest's area opens directly, with no area-unlock popup.
		Assert.DoesNotContain("MapOpenPopup", output);
	}

	[Fact]
	public void APartTutorialPracticeCastsWithoutEnergy()
	{
		string dir = NewDataDir();
		string output = Play(dir, Download + "wait 3\ntap MenuBtn\nwait 1\ntap PartTutoBtn\nwait 2\ntap JumpBtn\nwait 8\n" + Girl
			+ "tap JumpTutorial(Clone)/body\nwait 1\n" + Girl + "hold BowController 0.1 0 300\nwait 5\nshow\n", "mira.google");
		// the practice's fish on the line (the tutorial fish, cast with no packet)
		Assert.Equal("80", Label(output, "fishStateIndicator/maxDistanceLb"));
		Assert.DoesNotContain("castingReady/txtNeedEnergy", output);
		JObject mira = (JObject)JObject.Parse(File.ReadAllText(Path.Combine(dir, "server-state.json")))["players"].First(p => (string)p["userName"] == "Mira");
		// Mira's stored 25, unchanged: the practice costs nothing.
		Assert.Equal(25, (int)mira["info"]["energy"]);
	}

	[Fact]
	public void TheHookPracticeShowsTheHookResultAndReturnsToTheCastingScreen()
	{
		string output = Play(NewDataDir(), Download + "wait 3\ntap MenuBtn\nwait 1\ntap PartTutoBtn\nwait 2\ntap HookBtn\nwait 8\n" + Girl
			+ "tap HookTutorial(Clone)/body\nwait 1\nhold BowController 0.1 0 300\nwait 2\nshow\nhold BattleUI(Clone)/reelController 0.2\nwait 3\nshow\n", "mira.google");
		string[] screens = output.Split("UIManager/fader"); // hooked, then after the hook's result
		Assert.Contains("BattleUI(Clone)/hook/hookLight", screens[1]);
		// Nothing from the hook light remains after the casting screen's back button appears.
		Assert.Matches("castingReady/BackBtn(?s:(?!hookLight).)*$", screens[2]);
	}

	// The spot generator waits for the fight: its tutorial does not stop the clock on the casting screen, where flour bought for bait making arrives.
	[Fact]
	public void FlourBoughtOnTheCastingScreenOfAPlayerWhoHasNotSeenTheSpotTutorial()
	{
		string output = Play(NewDataDir(), Download + "wait 3\ntap ServerNoticePopup(Clone)/CloseBtn\nwait 2\ntap MapSelectBtn\nwait 3\ntap 100/sub1\nwait 2\ntap EnterBtn\nwait 8\n"
			+ "tap castingReady/BaitBtn\nwait 3\ntap MakeBtn\nwait 2\ntap BuyFlourBtn\nwait 2\ntap BuyBtn\nwait 3\nshow\n", "mira.google");
		Assert.Equal("Purchase complete.", Label(output, "ToastManager/toast/mentLb"));
		// The flour bought shows in the recipe list.
		Assert.Equal("9", Label(output, "RecipeListPopup(Clone)/myFlourItem/amountLb"));
		// The buy popup is closed once the purchase completes.
		Assert.DoesNotContain("FlourBuyPopup", output);
	}

	// The recovered lure is the new stack of 100 that the client adds and equips, as the next start shows it.
	[Fact]
	public void TheRecoveredLureIsANewStackOfAHundredEquipped()
	{
		string dir = JoinedWith(p => p["quest"]["mainQuestID"] = 2);
		Play(dir, "wait 8\n" + Girl + "tap GoBtn\nwait 8\nhold BowController 0.1 0 300\nwait 5\n" + Hook + Mini + Mini + "hold BattleUI(Clone)/reelController 2\nwait 4\ntap RecoverBtn\nwait 2\n");
		string output = Play(dir, "wait 8\n" + Girl + "tap GoBtn\nwait 8\nshow\n");
		// The next start shows the new stack of 100 equipped.
		Assert.Equal("100", Label(output, "castingReady/equippedLureInfo/amount"));
		JObject p = (JObject)JObject.Parse(File.ReadAllText(Path.Combine(dir, "server-state.json")))["players"].Last;
		// The old stack of 9 stays first; the recovered 100 comes after it.
		Assert.Equal(new[] { 9, 100 }, p["inven"]["lureData"].Where(l => (int)l["lureID"] == 1).Select(l => (int)l["amount"]));
	}

	[Fact]
	public void LostLureWithoutJewelsAsksForTheJewelShop()
	{
		string dir = JoinedWith(p => { p["quest"]["mainQuestID"] = 2; p["info"]["userJewel"] = 0; });
		string output = Play(dir, "wait 8\n" + Girl + "tap GoBtn\nwait 8\nhold BowController 0.1 0 300\nwait 5\n" + Hook + Mini + Mini
			+ "hold BattleUI(Clone)/reelController 2\nwait 4\ntap RecoverBtn\nwait 2\nshow\n");
		Assert.Equal("Not enough jewels. Go to the shop?", Label(output, "PopupComponent(Clone)/text"));
		// Still 9: with no jewels, nothing was recovered.
		Assert.Equal("9", Label(output, "FailPopup(Clone)/lureInfo/amount"));
	}

	[Fact]
	public void CastWithWornGearAsksForRepair()
	{
		string dir = JoinedWith(p => p["inven"]["rodData"][0]["rodEDR"] = 0);
		string output = Play(dir, "wait 8\n" + ToCasting + "hold touchBody 0.1 0 300\nwait 2\nshow\n");
		Assert.Equal("Your gear needs repair.", Label(output, "ToastManager/toast/mentLb"));
		// Energy stays 30: a cast refused for worn gear costs nothing.
		Assert.Equal("30", Label(output, "TopUserInfo(Clone)/userInfo/currenEnergyLabel"));
	}
}
