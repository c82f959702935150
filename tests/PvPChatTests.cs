using Xunit;
using static Player;

// PvP and guild chat from the lobby, as the seed's Mira (level 12, two fish in the aquarium, an invite from Anglers).
public class PvPChatTests
{
	const string Mira = "mira.google";
	const string Lobby = Download + "wait 3\n";
	const string JoinAnglers = "tap InviteBoxBtn\nwait 3\ntap 000/InfoBtn\nwait 2\ntap InviteConfirmBtn\nwait 4\n";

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
