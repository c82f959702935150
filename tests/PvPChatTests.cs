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
