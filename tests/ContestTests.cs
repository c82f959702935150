/*
 * Opens contests from the lobby, either as a new guest or as the seeded player Sora, and checks
 * the list, the ranking popup, entries, and rewards against both the shown labels and the stored
 * player record. The first test runs twice on one data directory, editing server-state.json
 * between the runs so that the second start uses the changed player. Catch replays the
 * tutorial-guided cast, hook and reel of a new player.
 */
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;
using static Player;

// Contests from the lobby: the running and ended contests, entering one, the ranking, the rewards of an ended one.
public class ContestTests
{
	/// <summary>
	/// Ends in "show" so the contest list is printed before the test's own steps.
	/// </summary>
	const string OpenContests = Download + "wait 3\ntap ContestBtn\nwait 3\nshow\n";

	static JObject Sora(string dir)
	{
		return (JObject)JObject.Parse(File.ReadAllText(Path.Combine(dir, "server-state.json")))["players"].First(p => (string)p["userName"] == "Sora");
	}

	/// <summary>
	/// The two taps dismiss the guide's big text.
	/// </summary>
	const string Girl = "tap GirlTextBig(Clone)/body\ntap GirlTextBig(Clone)/body\nwait 1\n";
	// A catch on the contest's casting screen as a new player, whom the fishing tutorials guide (FishingTests).
	static readonly string Catch = Girl + "hold BowController 0.1 0 300\nwait 5\n" + Girl + "tap HookTutorial(Clone)/body\nwait 1\nhold hookevent 0.2\nwait 4\n" + Girl
		+ "tap ReelTutorial(Clone)/body\nwait 1\n" + string.Concat(Enumerable.Repeat("hold BattleUI(Clone)/reelController 0.3\nwait 0.3\n"
		+ "tap GirlTextMini(Clone)/body\ntap GirlTextMini(Clone)/body\n", 16)) + "wait 3\n" + Girl;

	[Fact]
	public void EnteringTheRunningContestAndCatchingItsFishRanksThePlayer()
	{
		// a new guest's newest sub-area (0) locks the contest; then it is the contest's (ContestListItem checks it)
		string dir = NewDataDir();
		string locked = Play(dir, JoinAsGuest + "tap ContestBtn\nwait 3\ntap 00/EnterBtn\nwait 1\nshow\n");
		Assert.Contains("mentLb \"Unlock Willow Pier to enter this contest.\"", locked);
		string path = Path.Combine(dir, "server-state.json");
		JObject state = JObject.Parse(File.ReadAllText(path));
		// The last stored player is the guest just joined; the next Play resumes with that player,
		// so its script starts with a wait and no join.
		state["players"].Last["info"]["openAreaID"] = 101;
		File.WriteAllText(path, state.ToString());
		string output = Play(dir, "wait 8\ntap ContestBtn\nwait 3\nshow\ntap 00/RewardBtn\nwait 3\nshow\ntap ContestRankPopup(Clone)/BackBtn\nwait 1\ntap 00/EnterBtn\nwait 6\n"
			+ Catch + "show\ntap ResultTutorial(Clone)/body/backbtn\nwait 1\ntap SellBtn\nwait 4\ntap castingReady/BackBtn\nwait 8\ntap ContestBtn\nwait 3\nshow\n");
		Assert.Equal("Biggest Fish", Label(output, "grid/00/typeLb"));
		// Cutting before ContestRankPopup reads the row from the first list screen, not the one
		// after the catch.
		Assert.Equal("1st: Ivo (52)", Label(output.Substring(0, output.IndexOf("ContestRankPopup")), "grid/00/topRankInfo"));
		// Splitting at ':' drops the minutes and seconds, leaving only the hours.
		Assert.Equal("Starts in 119", Label(output, "grid/01/remainTimer/timerLabel").Split(':')[0]);
		Assert.Equal("Rowena", Label(output, "ContestRankPopup(Clone)/scroll/wrap/r1/userName"));
		Assert.Equal("41.5", Label(output, "ContestRankPopup(Clone)/scroll/wrap/r1/txtRecord"));
		Assert.Equal("Bluegill", Label(output, "PvEResult(Clone)/mainBody/fishInfo/fishName"));
		JObject me = (JObject)JObject.Parse(File.ReadAllText(path))["players"].Last;
		double score = (double)me["contests"].First(e => (int)e["tIndex"] == 1)["score"];
		// If the score were 45.0, only 52.8 is higher, giving rank 2.
		int rank = 1 + new[] { 52.8, 41.5, 30.1 }.Count(x => x > score); // the seed's scores of the others
		Assert.EndsWith("#" + rank, Label(output, "PvEResult(Clone)/mainBody/myRanking/txtMyRanking"));
		// The cast to int truncates, so a score of 45.7 shows as 45.
		Assert.Equal("My rank: #" + rank + " Angler (" + (int)score + ")", Label(output, "grid/00/myRankInfo"));
		Assert.Equal(27, (int)me["info"]["energy"]); // the entry's 2 and the cast's 1
	}

	[Fact]
	public void TheRunningContestIsEnteredAgainForItsEnergy()
	{
		string dir = NewDataDir();
		string output = Play(dir, OpenContests + "tap 00/EnterBtn\nwait 6\ntap castingReady/BackBtn\nwait 8\ntap ContestBtn\nwait 3\ntap 00/EnterBtn\nwait 6\nshow\n", "sora.google");
		Assert.Contains("castingReady/icoFish [fish_ico_001]", output);
		Assert.Equal(26, (int)Sora(dir)["info"]["energy"]); // the entry's 2, twice
		// Entering again must not add a second stored entry for contest 1.
		Assert.Single(Sora(dir)["contests"].Where(e => (int)e["tIndex"] == 1));
	}

	[Fact]
	public void AnEndedContestCannotBeEntered()
	{
		string dir = NewDataDir();
		string output = Play(dir, OpenContests + "tap ResultTabBtn\nwait 1\ntap 00/EnterBtn\nwait 5\nshow\n", "sora.google");
		Assert.Equal("Most Fish", Label(output, "grid/00/typeLb"));
		Assert.Equal("My rank: #1 Sora (10)", Label(output, "grid/00/myRankInfo"));
		Assert.DoesNotContain("castingReady", output);
		// 30 is the starting energy (26 = 30 − 2 × 2 in the test above), so nothing was spent.
		Assert.Equal(30, (int)Sora(dir)["info"]["energy"]);
	}

	[Fact]
	public void TheRewardOfAnEndedContestIsGivenOnce()
	{
		string dir = NewDataDir();
		// The contest list is opened twice before the mail is read; the single mail shows the
		// reward was sent only once.
		string output = Play(dir, OpenContests + "tap ContestUI(Clone)/BackBtn\nwait 2\ntap ContestBtn\nwait 3\ntap ContestUI(Clone)/BackBtn\nwait 2\n"
			+ "tap MailBtn\nwait 3\nshow\ntap 000/OpenBtn\nwait 2\ntap allgetBtn\nwait 3\nshow\n", "sora.google");
		Assert.Equal("1", Label(output, "MailUI(Clone)/mailcount"));
		Assert.Equal("Contest reward for finishing in the top 25%.", Label(output, "MailUI(Clone)/table/000/msg"));
		Assert.Equal("2050", Label(output, "TopUserInfo(Clone)/userInfo/jewelLabel"));
		Assert.Equal(1, (int)Sora(dir)["contests"].First(e => (int)e["tIndex"] == 2)["rewarded"]);
	}
}
