/*
 * Drives guild play through scripted runs of the game and checks both the visible labels and the
 * saved server-state.json. Each test gets a fresh data folder from NewDataDir, runs a tap-and-wait
 * script through Play as Kai (or Rowan in one case), and then inspects the returned output with
 * Label or by text search. KaiWith prepares a folder by running one short start and editing Kai's
 * stored record before the real run. The Rod2 and AutoFisher edits, together with the CastAndAuto
 * script, give Kai gear that can hurt or land a boss within a fixed script time.
 */
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;
using static Player;

// Guild play from the lobby's guild page, as the seed's Kai (master of Tide Riders, 500 guild coins, 50000 gold).
public class GuildPlayTests
{
	const string Kai = "kai.google";
	/// <summary>
	/// Taps CloseBtn twice, once per popup the start shows, before opening the guild page; every
	/// guild script in this class is built on this prefix.
	/// </summary>
	const string Lobby = Download + "wait 3\ntap CloseBtn\nwait 1\ntap CloseBtn\nwait 1\ntap guild\nwait 1\n";
	/// <summary>
	/// Extends Lobby into the guild upgrade screen, where the gold buff and the buff upgrades are
	/// found.
	/// </summary>
	const string Upgrade = Lobby + "tap GuildUpgradeBtn\nwait 4\n";

	/// <summary>
	/// Returns the raw saved state as text, so asserts can search it for exact key and value
	/// strings in the file's own formatting.
	/// </summary>
	static string State(string dir) { return File.ReadAllText(Path.Combine(dir, "server-state.json")); }

	// Kai's stored state changed before the start (the start's server-state.json; rules merged into the seed's "guildPlay"), past the battle's part tutorials.
	static string KaiWith(System.Action<JObject> change, string rules = "{}")
	{
		// A short first Play is needed here, because server-state.json only exists after a start
		// has run.
		string dir = NewDataDir();
		Play(dir, "wait 1\n", Kai);
		string path = Path.Combine(dir, "server-state.json");
		JObject state = JObject.Parse(File.ReadAllText(path));
		// First throws if no player with userID 1020 is stored, so the edit fails loudly instead
		// of being skipped.
		change((JObject)state["players"].First(p => (int)p["userID"] == 1020));
		// Assigns the whole guildPlay key, so any rules already stored under it are replaced
		// rather than combined; the default "{}" leaves it empty.
		state["guildPlay"] = JObject.Parse(rules);
		File.WriteAllText(path, state.ToString());
		// Runs after the file is written, so the tutorials are marked on top of the edited state.
		SeePartTutorials(dir);
		return dir;
	}

	// Rod 2: its hook deals some hundreds of damage to a boss; a long line and a full auto gauge, for auto fishing to land the fish.
	static void Rod2(JObject kai) { kai["inven"]["rodData"][0]["rodID"] = 2; }
	static void AutoFisher(JObject kai)
	{
		Rod2(kai);
		kai["info"]["autoCount"] = 5;
		kai["inven"]["lineData"][0]["lineID"] = 2;
		kai["inven"]["lineData"][0]["lineBuildUpLV"] = 20;
	}
	/// <summary>
	/// Casts by holding BowController, then switches auto fishing on and waits 30 seconds for the
	/// fight to finish.
	/// </summary>
	const string CastAndAuto = "hold BowController 0.1 0 300\nwait 6\ntap autoBtnOff\nwait 30\n";

	[Fact]
	public void GoldBuffUsedForGuildCoinsTimesOnTheLobby()
	{
		string dir = NewDataDir();
		// The script shows the screen twice: once while the upgrade UI is open and once after
		// going back to the lobby, so both timers can be read.
		string output = Play(dir, Upgrade + "tap GoldUseBtn\nwait 3\nshow\ntap GuildUpgradeUI(Clone)/BackBtn\nwait 2\nshow\n", Kai);
		// Using the gold buff costs guild coins: 500 - 10 = 490.
		Assert.Equal("490", Label(output, "TopUserInfo(Clone)/userInfo/guildCoinLb"));
		Assert.Equal("60:00", Label(output, "GuildUpgradeUI(Clone)/use/gold/remainTimer/timerLabel"));
		Assert.StartsWith("00:59:", Label(output, "MainMenuUI/Bottom/goldBuff/goldBuffRemainTimer/timerLabel"));
		// The saved buff3EndTime key shows that the gold buff's end time was written to the server
		// state, not only shown on screen.
		Assert.Contains("\"buff3EndTime\"", State(dir));
	}

	[Fact]
	public void GoldUpgradeRaisesTheBuffAndEarnsGuildCoins()
	{
		string output = Play(NewDataDir(), Upgrade + "tap upgrade\nwait 1\ntap goldbuff/UpgradeBtn\nwait 2\ntap GoldUpgradeBtn\nwait 3\n"
			+ "tap GuildUpgradePopup(Clone)/BackBtn\nwait 1\nshow\ntap GuildUpgradeUI(Clone)/BackBtn\nwait 2\n", Kai);
		// One gold upgrade costs 1000 gold (50000 to 49000) and earns 10 guild coins (500 to 510).
		Assert.Equal("49000", Label(output, "TopUserInfo(Clone)/userInfo/goldLabel"));
		Assert.Equal("510", Label(output, "TopUserInfo(Clone)/userInfo/guildCoinLb"));
		Assert.Equal("Lv.2", Label(output, "GuildUpgradeUI(Clone)/upgrade/goldbuff/lv"));
		// One of five upgrades has been used, which leaves 4/5.
		Assert.Equal("4/5", Label(output, "GuildUpgradeUI(Clone)/upgrade/remainUpgradeCount"));
	}

	[Fact]
	public void GuildGotchaDrawPaysGuildCoinsForAnItem()
	{
		string dir = NewDataDir();
		string output = Play(dir, Lobby + "tap GuildGotchaBtn\nwait 4\ntap GotchaBtn\nwait 4\nshow\n", Kai);
		// The draw's price is 100, and 500 - 100 = 400 coins remain.
		Assert.Equal("100", Label(output, "GuildGotchaUI(Clone)/gotchaCharge"));
		Assert.Equal("400", Label(output, "TopUserInfo(Clone)/userInfo/guildCoinLb"));
		Assert.Contains("PopupManager/GotchaResultUI(Clone)/OkBtn", output);
		// Takes the saved text that follows "Kai" up to the next "guild" key, which is Kai's
		// record ahead of his guild data, and expects an item with ID 2 to be in it.
		Assert.Matches("\"(rod|line|lure)ID\": 2", State(dir).Split("\"Kai\"")[1].Split("\"guild\"")[0]);
	}

	[Fact]
	public void AttendingTheGuildCountsTodayAndMailsItsReward()
	{
		string dir = NewDataDir();
		string output = Play(dir, Lobby + "tap GuildAttBtn\nwait 4\ntap AttBtn\nwait 4\ntap RewardBtn\nwait 3\nshow\ntap RewardBtn\nwait 2\nshow\n"
			+ "tap GuildAttUI(Clone)/BackBtn\nwait 2\n", Kai);
		// Kai is the only one who attends today, so the ratio is 1/1.
		Assert.Equal("1/1 (100%)", Label(output, "GuildAttUI(Clone)/todayRatio"));
		Assert.Contains("GuildAttUI(Clone)/attdone", output);
		Assert.Equal("35", Label(output, "TopUserInfo(Clone)/userInfo/currenEnergyLabel"));
		// A second tap on RewardBtn finds nothing left to claim, which shows the reward is handed
		// out only once.
		Assert.Equal("There is no reward to claim.", Label(output, "/mentLb"));
		Assert.Contains("\"title\": \"Guild attendance\"", State(dir));
	}

	[Fact]
	public void TooFewGuildCoinsOrTooLittleGoldRefuseBuffAndUpgrade()
	{
		// Rowan (100 gold, no guild coins) as the master of a guild of his own.
		string dir = NewDataDir();
		// The file is written before any Play, so this run starts from this guild list only, with
		// member 1010 at class 1 and 0 guild coins.
		File.WriteAllText(Path.Combine(dir, "server-state.json"), "{\"guilds\": [{\"guildName\":\"Reelers\",\"guildAmblem\":0,\"openState\":1,\"limitLv\":5,\"guild_message\":\"\",\"guildLv\":1,"
			+ "\"guildExp\":0,\"guildCoin\":0,\"sendMSGTime\":\"\",\"requests\":[],\"members\":[{\"userID\":1010,\"guildClass\":1,\"guildWeekCoin\":0}],\"buff_list\":["
			+ "{\"bType\":1,\"bLv\":1,\"bExp\":0},{\"bType\":2,\"bLv\":1,\"bExp\":0},{\"bType\":3,\"bLv\":1,\"bExp\":0},{\"bType\":4,\"bLv\":1,\"bExp\":0}]}]}");
		// ExpUseBtn is refused for lack of coins, and yesButton then switches to the upgrade tab;
		// the exp upgrade is refused for lack of gold and is dismissed with noButton.
		string output = Play(dir, Lobby + "tap GuildUpgradeBtn\nwait 4\ntap ExpUseBtn\nwait 2\nshow\ntap yesButton\nwait 2\nshow\n"
			+ "tap expbuff/UpgradeBtn\nwait 2\ntap GoldUpgradeBtn\nwait 2\nshow\ntap noButton\nwait 1\ntap GuildUpgradePopup(Clone)/BackBtn\nwait 1\ntap GuildUpgradeUI(Clone)/BackBtn\nwait 2\n", "rowan.google");
		Assert.Contains("PopupComponent(Clone)/text \"Not enough guild coins.\"", output);
		Assert.Contains("GuildUpgradeUI(Clone)/tabs/upgrade (on)", output);
		Assert.Equal("Not enough gold. Go to the shop?", Label(output, "PopupComponent(Clone)/text"));
		// The upgrade popup still reads 0/100 experience, so the refused upgrade added nothing.
		Assert.Equal("0/100", Label(output, "GuildUpgradePopup(Clone)/expLb"));
		// No buff4EndTime key was saved, so the refused buff use wrote nothing.
		Assert.DoesNotContain("buff4EndTime", State(dir));
	}

	[Fact]
	public void CaughtBossShowsItsResultsAndGivesItsGuildCoins()
	{
		string output = Play(NewDataDir(), Lobby + "tap BossBtn\nwait 4\ntap 001/ResultBtn\nwait 3\nshow\ntap BossResultPopup(Clone)/BackBtn\nwait 1\n"
			+ "tap tabs/end\nwait 2\ntap end/sv/grid/000/RewardGetBtn\nwait 3\nshow\ntap BossUI(Clone)/BackBtn\nwait 2\n", Kai);
		// The first fighter on result 001 dealt 70% of the damage and received 15 guild coins.
		Assert.Equal("70%", Label(output, "BossResultPopup(Clone)/list/wrap/0/damageRatio"));
		Assert.Equal("15", Label(output, "BossResultPopup(Clone)/list/wrap/0/reward"));
		// Claiming the ended boss's reward adds 15 coins: 500 + 15 = 515.
		Assert.Equal("515", Label(output, "TopUserInfo(Clone)/userInfo/guildCoinLb"));
		Assert.Contains("BossUI(Clone)/end/endEmpty", output);
	}

	[Fact]
	public void BossFightToItsTimeKeepsTheFightAndFreesTheBoss()
	{
		// A fight time of 36 s: the battle's boss timer ends it 30 s early.
		string dir = NewDataDir();
		File.WriteAllText(Path.Combine(dir, "server-state.json"), "{\"guildPlay\": {\"bossFightTime\": 36000}}");
		string output = Play(dir, Lobby + "tap BossBtn\nwait 4\ntap appear/sv/grid/000/GoBattleBtn\nwait 8\nshow\nwait 12\nshow\n"
			+ "tap BossFailPopup(Clone)/BackBtn\nwait 8\nshow\ntap BossUI(Clone)/BackBtn\nwait 2\n", Kai);
		// The boss starts at 900 of 1500 hit points, and 900 / 1500 gives the 60 shown while
		// casting.
		Assert.Equal("60", Label(output, "BattleUI(Clone)/castingReady/bossHpRate"));
		Assert.Equal("60%", Label(output, "BossFailPopup(Clone)/remainHp"));
		Assert.Contains("BossUI(Clone)/appear/sv/grid/000/GoBattleBtn", output);
		// Cuts out the saved text of boss 1, from its bossIDX key up to the next boss's key.
		string boss = State(dir).Split("\"bossIDX\": 1,")[1].Split("\"bossIDX\"")[0];
		Assert.Contains("\"fighter\": 0,", boss);
		// Matches the file's indented layout, so the userID line must be followed directly by a
		// damage of 0.
		Assert.Contains("\"userID\": 1020,\n              \"damage\": 0", boss);
	}

	[Fact]
	public void GuildFisherySpotEntersTheBattleWithItsCasts()
	{
		string dir = NewDataDir();
		string output = Play(dir, Lobby + "tap GuildMapBtn\nwait 4\nshow\ntap 100/sub1\nwait 3\ntap EnterBtn\nwait 10\nshow\n", Kai);
		// Only the first spot is open: sub2 still shows its lock icon and sub1 has none.
		Assert.Contains("GuildMapSelectUI(Clone)/Areas/Grid/100/sub2/lockIcon [ico_lock]", output);
		Assert.DoesNotContain("GuildMapSelectUI(Clone)/Areas/Grid/100/sub1/lockIcon", output);
		Assert.Contains("BattleUI(Clone)/castingReady/GuildCastInfo(Clone)/lights/0/focus", output);
		// Entering uses one spot entry, and spotsLeft is saved as 2.
		Assert.Contains("\"spotsLeft\": 2,", State(dir));
	}

	[Fact]
	public void GuildFisherySpotListsItsFishAndTheAreasBoss()
	{
		string output = Play(NewDataDir(), Lobby + "tap GuildMapBtn\nwait 4\ntap 100/sub1\nwait 3\ntap fishbookBtn\nwait 2\nshow\n", Kai);
		Assert.Equal("Willow Pier", Label(output, "GuildFishListPopup(Clone)/subareaName"));
		// the spot's two fish, then the boss of its area (fish 101)
		Assert.Equal(new[] { "Bluegill", "Crucian Carp", "Green Lake Pike" }, new[] { 1, 2, 3 }.Select(i => Label(output, "GuildFishListPopup(Clone)/fish" + i + "/fishName")));
	}

	[Fact]
	public void BossFightKeepsTheDamageDealtWhenTheBossGetsAway()
	{
		// the hooked boss (900 of 1500 hit points) swims off the unreeled line
		string dir = KaiWith(Rod2);
		// Casts once and waits 26 seconds without reeling, so the boss gets away while keeping
		// whatever damage the hook dealt.
		string output = Play(dir, Lobby + "tap BossBtn\nwait 4\ntap appear/sv/grid/000/GoBattleBtn\nwait 8\nhold BowController 0.1 0 300\nwait 26\nshow\n"
			+ "tap BossFailPopup(Clone)/BackBtn\nwait 8\ntap BossUI(Clone)/BackBtn\nwait 2\n", Kai);
		JObject boss = (JObject)JObject.Parse(State(dir))["guilds"][0]["bosses"].First(b => (int)b["bossIDX"] == 1);
		long damage = (long)boss["fights"].First(f => (int)f["userID"] == 1020)["damage"];
		// At least 1 damage, but fewer than the 900 remaining hit points; otherwise the boss would
		// have been landed.
		Assert.InRange(damage, 1, 899);
		// For example, if 300 damage was dealt, 600 hit points are saved.
		Assert.Equal(900 - damage, (long)boss["fishHP"]);
		Assert.Equal(damage.ToString(), Label(output, "BossFailPopup(Clone)/attackAmount"));
	}

	[Fact]
	public void BossLandedByAutoFishingEndsWithItsRewards()
	{
		string dir = KaiWith(AutoFisher);
		string output = Play(dir, Lobby + "tap BossBtn\nwait 4\ntap appear/sv/grid/000/GoBattleBtn\nwait 8\n" + CastAndAuto + "show\n"
			+ "tap HiddenCompletePopup(Clone)/OkBtn\nwait 1\ntap CheckBtn\nwait 8\nshow\ntap BossUI(Clone)/BackBtn\nwait 2\n", Kai);
		Assert.Equal("Crucian Carp", Label(output, "ResultBoss(Clone)/fishInfo/fishName"));
		// a boss is a 5-star catch, new to Kai's fish book: the five stars, the big and new stamps, and the fish kept in the stored book
		foreach (string shown in new[] { "stars/4", "bigPlayer", "newPlayer" })
			Assert.Contains("ResultBoss(Clone)/" + shown + "\n", output);
		Assert.Equal("20", Label(output, "BossUI(Clone)/end/sv/grid/000/rewardAmountLb"));
		Assert.Contains("\"fishHP\": 0,", State(dir).Split("\"bossIDX\": 1,")[1].Split("\"bossIDX\"")[0]);
		JObject kai = (JObject)JObject.Parse(State(dir))["players"].First(p => (int)p["userID"] == 1020);
		// Fish 2 is stored with a best star count of 5 after the landing.
		Assert.Equal(5, (int)kai["fishbook"]["fishbookData"].First(b => (int)b["fishID"] == 2)["bestStar"]);
	}

	[Fact]
	public void GuildFisherysLastCastLandsAFishAndTossesTheBossCoin()
	{
		// one cast an entry; both fish of the spot in Kai's fish book already
		string dir = KaiWith(kai => { AutoFisher(kai); ((JArray)kai["fishbook"]["fishbookData"]).Add(JObject.Parse("{\"fishID\":2,\"appearID\":0,\"bestWeight\":1,\"bestStar\":1,\"getReward\":0}")); },
			"{\"spotCasts\": 1}");
		string output = Play(dir, Lobby + "tap GuildMapBtn\nwait 4\ntap 100/sub1\nwait 3\ntap EnterBtn\nwait 10\n" + CastAndAuto + "show\n"
			+ "tap HiddenCompletePopup(Clone)/OkBtn\nwait 3\nshow\ntap ConfirmBtn\nwait 4\nshow\ntap BossCoinResultPopup(Clone)/BackBtn\nwait 8\n", Kai);
		Assert.Matches("Bluegill|Crucian Carp", Label(output, "PvEResult(Clone)/mainBody/fishInfo/fishName"));
		Assert.Contains("PopupManager/GetBossCoinPopup(Clone)/ConfirmBtn", output);
		JObject kai = (JObject)JObject.Parse(State(dir))["players"].First(p => (int)p["userID"] == 1020);
		// The boss coin is used up once it has been tossed, so 0 remain.
		Assert.Equal(0, (int)kai["guild"]["bossCoin"]);
		// The toss has two possible outcomes: 500 gold, which makes Kai's 50000 become 50500, or a
		// boss.
		if (output.Contains("BossCoinResultPopup(Clone)/gold/goldLb \"500\""))
			Assert.Equal(50500, (long)kai["info"]["userGold"]);
		else
			Assert.Contains("BossCoinResultPopup(Clone)/boss", output);
	}
}
