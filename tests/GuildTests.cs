using System.IO;
using Xunit;
using static Player;

// Guilds from the lobby's guild page, as the seed's Mira (level 12, no guild, an invite from Anglers).
public class GuildTests
{
	const string Mira = "mira.google";
	const string Lobby = Download + "wait 3\n";
	const string Members = "GuildManagerUI(Clone)/members/sv/grid/";

	[Fact]
	public void MakingAGuildPaysItsPriceAndMakesThePlayerMaster()
	{
		string dir = NewDataDir();
		string output = Play(dir, Lobby + "tap GuildMakeBtn\nwait 3\ntype guildNameInput Reelers\nwait 2\ntap okButton\ntap MakeBtn\nwait 4\n"
			+ "tap GuildManageBtn\nwait 4\nshow\n", Mira);
		Assert.Equal("113450", Label(output, "TopUserInfo(Clone)/userInfo/goldLabel"));
		Assert.Equal("Mira", Label(output, Members + "000/nameLb"));
		Assert.Contains(Members + "000/grade [class1]", output);
		Assert.Contains("\"Reelers\"", File.ReadAllText(Path.Combine(dir, "server-state.json")));
	}

	[Fact]
	public void AcceptingTheInviteJoinsTheGuild()
	{
		string output = Play(NewDataDir(), Lobby + "tap InviteBoxBtn\nwait 3\nshow\ntap 000/InfoBtn\nwait 2\ntap InviteConfirmBtn\nwait 4\n"
			+ "tap GuildManageBtn\nwait 4\nshow\n", Mira);
		Assert.Equal("Anglers", Label(output, "GuildInviteBoxUI(Clone)/sv/grid/000/guildNameLb"));
		Assert.Equal("Mira", Label(output, Members + "002/nameLb"));
		Assert.Contains(Members + "002/grade [class4]", output);
	}

	[Fact]
	public void TakenGuildNameIsRefused()
	{
		string output = Play(NewDataDir(), Lobby + "tap GuildMakeBtn\nwait 3\ntype guildNameInput Anglers\nwait 2\nshow\n", Mira);
		Assert.Equal("This guild name is already taken.", Label(output, "PopupComponent(Clone)/text"));
		Assert.Equal("", Label(output, "GuildMakeUI(Clone)/guildNameInput/label"));
	}

	[Fact]
	public void MasterPutsAMemberOut()
	{
		string dir = NewDataDir();
		File.WriteAllText(Path.Combine(dir, "server-state.json"), "{\"guilds\": [{\"guildName\":\"Reelers\",\"guildAmblem\":0,\"openState\":1,\"limitLv\":5,"
			+ "\"guild_message\":\"\",\"guildLv\":1,\"guildExp\":0,\"guildCoin\":0,\"sendMSGTime\":\"\",\"requests\":[],\"buff_list\":[],"
			+ "\"members\":[{\"userID\":1001,\"guildClass\":1,\"guildWeekCoin\":10},{\"userID\":2005,\"guildClass\":4,\"guildWeekCoin\":0}]}]}");
		string output = Play(dir, Lobby + "tap GuildManageBtn\nwait 4\nshow\ntap 001/classes/OutBtn\nwait 1\ntap YesBtn\nwait 3\nshow\n", Mira);
		Assert.Equal("Bram", Label(output, Members + "001/nameLb"));
		Assert.DoesNotContain(Members + "001/", output.Substring(output.LastIndexOf("TopUserInfo(Clone)/userInfo/lvLabel")));
		Assert.DoesNotContain("2005", File.ReadAllText(Path.Combine(dir, "server-state.json")).Split("\"guilds\"")[1]);
	}
}
