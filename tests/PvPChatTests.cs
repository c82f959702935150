using System.IO;
using Xunit;
using static Player;

// PvP and guild chat from the lobby, as the seed's Mira (level 12, two fish in the aquarium, an invite from Anglers).
public class PvPChatTests
{
	const string Mira = "mira.google";
	const string Lobby = Download + "wait 3\n";
	const string JoinAnglers = "tap InviteBoxBtn\nwait 3\ntap 000/InfoBtn\nwait 2\ntap InviteConfirmBtn\nwait 4\n";

	const string TwoFishIn = "tap PvpAquaBtn\nwait 3\ntap slot0/emptyMarker/AddBtn\nwait 2\ntap item0\nwait 1\ntap ConfirmBtn\nwait 2\n"
		+ "tap slot1/emptyMarker/AddBtn\nwait 2\ntap item0\nwait 1\ntap ConfirmBtn\nwait 2\n";
	const string Tank = "PvPAquariumPopup(Clone)/";

	[Fact]
	public void PvPTankTakesTwoFishSwapsAndThrowsOneAway()
	{
		string dir = NewDataDir();
		string output = Play(dir, Lobby + TwoFishIn + "tap slot0/occur/DownBtn\nwait 2\nshow\ntap slot1/occur/DumpBtn\nwait 2\ntap YesBtn\nwait 2\nshow\n", Mira);
		Assert.Contains(Tank + "totalWeight \"72.60cm\"", output);
		Assert.Contains(Tank + "slot1/fishName \"Crucian Carp\"", output);
		Assert.Equal("Bluegill", Label(output, Tank + "slot0/fishName"));
		Assert.Equal("28.60cm", Label(output, Tank + "totalWeight"));
		string mira = File.ReadAllText(Path.Combine(dir, "server-state.json")).Split("\"Mira\"")[1];
		Assert.Contains("\"fishID\": 1,", mira.Split("fish_list")[1]);
		Assert.DoesNotContain("\"fishID\": 2,", mira.Split("fish_list")[1].Split("]")[0]);
	}

	// A device where the spot tutorial is done (it stops the clock until touched).
	static string SpotTutorialDone()
	{
		string dir = NewDataDir();
		File.WriteAllText(Path.Combine(dir, "PlayerPrefs.json"), "{\"tutorial_1\": 1}");
		return dir;
	}

	[Fact]
	public void BattleWithASeedPlayerEndsInALossAndTakesPoints()
	{
		string dir = SpotTutorialDone();
		string output = Play(dir, Lobby + TwoFishIn + "tap PvPAquariumPopup(Clone)/BackBtn\nwait 1\ntap PvPMatchBtn\nwait 40\nshow\n"
			+ "tap OtherLogBtn\nwait 2\nshow\ntap PvPBattleLogPopup(Clone)/BackBtn\nwait 1\ntap closeTouch\nwait 8\ntap PvPRankBtn\nwait 3\nshow\n", Mira);
		const string Lose = "PvPResult(Clone)/PvPLosePopup(Clone)/";
		Assert.Equal("Lena", Label(output, Lose + "enemyInfo/userName"));
		Assert.Equal("-10", Label(output, Lose + "getPvpPoint"));
		Assert.Equal("110", Label(output, Lose + "totalPvpPoint"));
		Assert.Equal("Lena's Battle Log", Label(output, "PvPBattleLogPopup(Clone)/title"));
		Assert.Equal("Crucian Carp 44.00cm 2s", Label(output, "PvPBattleLogPopup(Clone)/sview/grid/000/logLb"));
		Assert.Equal("110", Label(output, "PvPRankPopup(Clone)/myInfo/pvpPoint"));
		string mira = File.ReadAllText(Path.Combine(dir, "server-state.json")).Split("\"Mira\"")[1];
		Assert.Contains("\"lCount\": 1", mira);
		Assert.Contains("\"pvpCount\": 8", mira);
	}

	[Fact]
	public void CancelledSearchLeavesNoBattle()
	{
		string dir = NewDataDir();
		string output = Play(dir, Lobby + TwoFishIn + "tap PvPAquariumPopup(Clone)/BackBtn\nwait 1\ntap PvPMatchBtn\nwait 1\nshow\ntap PvPMatchUI(Clone)/BackBtn\nwait 15\nshow\n", Mira);
		Assert.Contains("PvPMatchUI(Clone)/waitEnemy", output);
		Assert.DoesNotContain("PvPMatchUI", output.Split("PvPMatchUI(Clone)/BackBtn")[1]);
		Assert.DoesNotContain("BattleUI", output);
		Assert.DoesNotContain("\"log\"", File.ReadAllText(Path.Combine(dir, "server-state.json")));
	}

	[Fact]
	public void MatchingAfterTheTanksLastFishIsThrownAwayIsRefusedByTheServer()
	{
		string output = Play(NewDataDir(), Lobby + "tap PvpAquaBtn\nwait 3\ntap slot0/emptyMarker/AddBtn\nwait 2\ntap item0\nwait 1\ntap ConfirmBtn\nwait 2\n"
			+ "tap slot0/occur/DumpBtn\nwait 2\ntap YesBtn\nwait 2\ntap PvPAquariumPopup(Clone)/BackBtn\nwait 1\ntap PvPMatchBtn\nwait 1\nshow\n", Mira);
		Assert.Equal("Set up your PvP tank first.", Label(output, "ToastManager/toast/mentLb"));
		Assert.DoesNotContain("PvPMatchUI", output);
	}

	[Fact]
	public void GuildChatMessageComesBack()
	{
		string output = Play(NewDataDir(), Lobby + JoinAnglers + "tap ChatBtn\nwait 3\ntype input Hello guild\nwait 2\nshow\n", Mira);
		Assert.Equal("Hello guild", Label(output, "ChatPopup(Clone)/onGuild/scrollv/table/000000/msg"));
		Assert.Contains("table/000000/classSpot/Class4(Clone)", output);
		Assert.Equal("Hello guild", Label(output, "MainMenuUI/broadLb"));
	}

	[Fact]
	public void MatchingWithAnEmptyPvPTankIsRefused()
	{
		string output = Play(NewDataDir(), Lobby + "tap PvPMatchBtn\nwait 2\nshow\n", Mira);
		Assert.Equal("Set up your PvP tank first.", Label(output, "ToastManager/toast/mentLb"));
		Assert.DoesNotContain("PvPMatchUI", output);
	}
}
