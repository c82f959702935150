/*
 * Plays PvP tank setup, matching, battles and guild chat as the seed player Mira through
 * Player.Play, then checks printed labels and the server-state.json each run leaves. The string
 * constants are command scripts joined in order: Lobby reaches the lobby, TwoFishIn fills both
 * tank slots, and the battle tests append matching plus either a long idle wait or scripted Fight
 * rounds. SpotTutorialDone and SeePartTutorials write PlayerPrefs.json before the run, so
 * tutorials do not hold up the battle. AssertEnd checks the result popup and the ranking together.
 */
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;
using static Player;

// PvP and guild chat from the lobby, as the seed's Mira (level 12, two fish in the aquarium, an invite from Anglers).
public class PvPChatTests
{
	const string Mira = "mira.google";
	const string Lobby = Download + "wait 3\n";
	/// <summary>
	/// Opens the invite box, then the first invite's info, and confirms, so the guild is joined
	/// before chat is opened.
	/// </summary>
	const string JoinAnglers = "tap InviteBoxBtn\nwait 3\ntap 000/InfoBtn\nwait 2\ntap InviteConfirmBtn\nwait 4\n";

	/// <summary>
	/// Slot 0 is filled before slot 1, each pick followed by a wait so the picker can close before
	/// the next tap.
	/// </summary>
	const string TwoFishIn = "tap PvpAquaBtn\nwait 3\ntap slot0/emptyMarker/AddBtn\nwait 2\ntap item0\nwait 1\ntap ConfirmBtn\nwait 2\n"
		+ "tap slot1/emptyMarker/AddBtn\nwait 2\ntap item0\nwait 1\ntap ConfirmBtn\nwait 2\n";
	const string Tank = "PvPAquariumPopup(Clone)/";

	[Fact]
	public void PvPTankTakesTwoFishSwapsAndThrowsOneAway()
	{
		string dir = NewDataDir();
		// DownBtn on slot 0 swaps the two fish, and the result is shown. Then slot 1's fish is
		// dumped with confirmation and shown again.
		string output = Play(dir, Lobby + TwoFishIn + "tap slot0/occur/DownBtn\nwait 2\nshow\ntap slot1/occur/DumpBtn\nwait 2\ntap YesBtn\nwait 2\nshow\n", Mira);
		// Both fish together weigh 72.60, and after the swap Crucian Carp sits in slot 1.
		Assert.Contains(Tank + "totalWeight \"72.60cm\"", output);
		Assert.Contains(Tank + "slot1/fishName \"Crucian Carp\"", output);
		Assert.Equal("Bluegill", Label(output, Tank + "slot0/fishName"));
		// The 28.60 left is 72.60 less the 44.00 of the dumped Crucian Carp.
		Assert.Equal("28.60cm", Label(output, Tank + "totalWeight"));
		// Splitting the raw JSON on "Mira" keeps the text after her name. The part after fish_list
		// and up to its first ] is her stored tank, where fish 1 must stay and fish 2 must be
		// gone.
		string mira = File.ReadAllText(Path.Combine(dir, "server-state.json")).Split("\"Mira\"")[1];
		Assert.Contains("\"fishID\": 1,", mira.Split("fish_list")[1]);
		Assert.DoesNotContain("\"fishID\": 2,", mira.Split("fish_list")[1].Split("]")[0]);
	}

	// A device where the spot tutorial is done (it stops the clock until touched).
	static string SpotTutorialDone()
	{
		string dir = NewDataDir();
		// Only tutorial_1 is set here, whereas SeePartTutorials sets tutorial_0 through
		// tutorial_6.
		File.WriteAllText(Path.Combine(dir, "PlayerPrefs.json"), "{\"tutorial_1\": 1}");
		return dir;
	}

	// The battle's end with Lena: the popup's points got and the total, the total in the ranking.
	static void AssertEnd(string output, string popup, string got, string total)
	{
		// popup is PvPLosePopup or PvPWinPopup under PvPResult. The same total must also appear in
		// the rank popup opened afterwards.
		string end = "PvPResult(Clone)/" + popup + "(Clone)/";
		Assert.Equal("Lena", Label(output, end + "enemyInfo/userName"));
		Assert.Equal(got, Label(output, end + "getPvpPoint"));
		Assert.Equal(total, Label(output, end + "totalPvpPoint"));
		Assert.Equal(total, Label(output, "PvPRankPopup(Clone)/myInfo/pvpPoint"));
	}

	[Fact]
	public void BattleWithASeedPlayerEndsInALossAndTakesPoints()
	{
		string dir = SpotTutorialDone();
		// A 100-second idle wait lets the battle run to its end. The opponent's log is then opened
		// and closed, closeTouch leaves the result, and the rank popup is shown.
		string output = Play(dir, Lobby + TwoFishIn + "tap PvPAquariumPopup(Clone)/BackBtn\nwait 1\ntap PvPMatchBtn\nwait 100\nshow\n"
			+ "tap OtherLogBtn\nwait 2\nshow\ntap PvPBattleLogPopup(Clone)/BackBtn\nwait 1\ntap closeTouch\nwait 8\ntap PvPRankBtn\nwait 3\nshow\n", Mira);
		// A loss takes 10 and leaves 110, while a win in the test below gives 10 and reaches 130,
		// so both runs start from 120.
		AssertEnd(output, "PvPLosePopup", "-10", "110");
		Assert.Equal("Lena's Battle Log", Label(output, "PvPBattleLogPopup(Clone)/title"));
		Assert.Equal("Crucian Carp 44.00cm 8s", Label(output, "PvPBattleLogPopup(Clone)/sview/grid/000/logLb"));
		string mira = File.ReadAllText(Path.Combine(dir, "server-state.json")).Split("\"Mira\"")[1];
		// lCount 1 records this single loss in Mira's stored text.
		Assert.Contains("\"lCount\": 1", mira);
		Assert.Contains("\"pvpCount\": 8", mira);
	}

	// A cast, the hook held into the fight's first reel, reels (one hit each); ContinueBtn casts again.
	static readonly string Fight = "hold BowController 0.1 0 300\nwait 3\nhold BattleUI(Clone)/reelController 0.7 0 300\nwait 0.3\n"
		+ string.Concat(Enumerable.Repeat("hold BattleUI(Clone)/reelController 0.35 0 300\nwait 0.3\n", 8));

	[Fact]
	public void BattleWonWithBetterGearThanTheSeedPlayersRaisesPoints()
	{
		// Mira's gear past Lena's: her rod at build-up 50, a hook that leaves a fish 1 HP, a line that holds a crazy fish
		string dir = NewDataDir();
		// All seven part tutorials are marked seen, so the scripted fights run without being
		// interrupted.
		SeePartTutorials(dir);
		JObject seed;
		using (StreamReader r = new StreamReader(typeof(GameServer.Server).Assembly.GetManifestResourceStream("seed.json")))
			seed = JObject.Parse(r.ReadToEnd());
		// Mira is found by userName in the seed, and only her first rod, lure and line are
		// changed.
		JToken inven = seed["players"].First(p => (string)p["userName"] == "Mira")["inven"];
		inven["rodData"][0]["rodBuildUpLV"] = 50;
		inven["lureData"][0]["hookSetDMG"] = 100;
		inven["lineData"][0]["crazyTEN"] = 100;
		// Written like WithPlayer: only the players array, with the edited inventory inside it.
		File.WriteAllText(Path.Combine(dir, "server-state.json"), new JObject { ["players"] = seed["players"] }.ToString());
		// Between fights, a wait lets the catch result settle before ContinueBtn starts the next
		// cast.
		const string Next = "wait 2\ntap ContinueBtn\nwait 2\n";
		// Matching is followed by three scripted fights, then the result, closeTouch and the rank
		// popup.
		string output = Play(dir, Lobby + TwoFishIn + "tap PvPAquariumPopup(Clone)/BackBtn\nwait 1\ntap PvPMatchBtn\nwait 13\n" + Fight + Next + Fight + Next + Fight
			+ "wait 6\nshow\ntap closeTouch\nwait 8\ntap PvPRankBtn\nwait 3\nshow\n", Mira);
		// A win adds 10 to the starting 120, giving 130.
		AssertEnd(output, "PvPWinPopup", "10", "130");
		JObject mira = (JObject)JObject.Parse(File.ReadAllText(Path.Combine(dir, "server-state.json")))["players"].First(p => (string)p["userName"] == "Mira");
		Assert.Equal(1, (int)mira["pvp"]["wCount"]);
		// Assert.All requires every stored tank fish to have a useCount of 9.
		Assert.All(mira["pvp"]["fish_list"], f => Assert.Equal(9, (int)f["useCount"]));
	}

	[Fact]
	public void CancelledSearchLeavesNoBattle()
	{
		string dir = NewDataDir();
		// The first show catches the wait-for-enemy screen. After backing out, the 15-second wait
		// is long enough for a match that still arrived to appear.
		string output = Play(dir, Lobby + TwoFishIn + "tap PvPAquariumPopup(Clone)/BackBtn\nwait 1\ntap PvPMatchBtn\nwait 1\nshow\ntap PvPMatchUI(Clone)/BackBtn\nwait 15\nshow\n", Mira);
		Assert.Contains("PvPMatchUI(Clone)/waitEnemy", output);
		// Nothing printed after the back tap may show the match screen again.
		Assert.DoesNotContain("PvPMatchUI", output.Split("PvPMatchUI(Clone)/BackBtn")[1]);
		Assert.DoesNotContain("BattleUI", output);
		// No battle log key appears anywhere in the stored state.
		Assert.DoesNotContain("\"log\"", File.ReadAllText(Path.Combine(dir, "server-state.json")));
	}

	[Fact]
	public void MatchingAfterTheTanksLastFishIsThrownAwayIsRefusedByTheServer()
	{
		// One fish is put in and then dumped, so the tank is empty again when matching is tried.
		string output = Play(NewDataDir(), Lobby + "tap PvpAquaBtn\nwait 3\ntap slot0/emptyMarker/AddBtn\nwait 2\ntap item0\nwait 1\ntap ConfirmBtn\nwait 2\n"
			+ "tap slot0/occur/DumpBtn\nwait 2\ntap YesBtn\nwait 2\ntap PvPAquariumPopup(Clone)/BackBtn\nwait 1\ntap PvPMatchBtn\nwait 1\nshow\n", Mira);
		// The server's refusal comes back as a toast, and the match screen never opens.
		Assert.Equal("Set up your PvP tank first.", Label(output, "ToastManager/toast/mentLb"));
		Assert.DoesNotContain("PvPMatchUI", output);
	}

	[Fact]
	public void GuildChatMessageComesBack()
	{
		// After joining Anglers, a typed message must return as the first row of the guild table
		// and also appear in the lobby's broadcast label.
		string output = Play(NewDataDir(), Lobby + JoinAnglers + "tap ChatBtn\nwait 3\ntype input Hello guild\nwait 2\nshow\n", Mira);
		Assert.Equal("Hello guild", Label(output, "ChatPopup(Clone)/onGuild/scrollv/table/000000/msg"));
		Assert.Contains("table/000000/classSpot/Class4(Clone)", output);
		Assert.Equal("Hello guild", Label(output, "MainMenuUI/broadLb"));
	}

	[Fact]
	public void MatchingWithAnEmptyPvPTankIsRefused()
	{
		// With the tank never set up, matching is refused with the same toast as for an emptied
		// tank.
		string output = Play(NewDataDir(), Lobby + "tap PvPMatchBtn\nwait 2\nshow\n", Mira);
		Assert.Equal("Set up your PvP tank first.", Label(output, "ToastManager/toast/mentLb"));
		Assert.DoesNotContain("PvPMatchUI", output);
	}
}
