/*
 * Plays the guild management flows as Mira: making, joining, leaving, inviting, requests and guild
 * mail. Most tests either use the seed state or write a one-guild state through ReelersDir, then
 * drive the UI with Play and read the result back from both the output and the saved
 * server-state.json. Guilds narrows the saved text to the guild part, so asserts about member IDs
 * do not also match player records.
 */
using System.IO;
using Xunit;
using static Player;

// Guilds from the lobby's guild page, as the seed's Mira (level 12, no guild, an invite from Anglers).
public class GuildTests
{
	const string Mira = "mira.google";
	/// <summary>
	/// Mira's start closes no popups before reaching the lobby, unlike Kai's.
	/// </summary>
	const string Lobby = Download + "wait 3\n";
	/// <summary>
	/// Member rows are numbered from 000; appending a row number and a child name reaches a single
	/// label.
	/// </summary>
	const string Members = "GuildManagerUI(Clone)/members/sv/grid/";

	[Fact]
	public void MakingAGuildPaysItsPriceAndMakesThePlayerMaster()
	{
		string dir = NewDataDir();
		string output = Play(dir, Lobby + "tap GuildMakeBtn\nwait 3\ntype guildNameInput Reelers\nwait 2\ntap okButton\ntap MakeBtn\nwait 4\n"
			+ "tap GuildManageBtn\nwait 4\nshow\n", Mira);
		// Making a guild costs 10000 gold: 123450 - 10000 = 113450.
		Assert.Equal("113450", Label(output, "TopUserInfo(Clone)/userInfo/goldLabel"));
		Assert.Equal("Mira", Label(output, Members + "000/nameLb"));
		// The grade sprite class1 marks the maker as master.
		Assert.Contains(Members + "000/grade [class1]", output);
		Assert.Contains("\"Reelers\"", File.ReadAllText(Path.Combine(dir, "server-state.json")));
	}

	[Fact]
	public void AcceptingTheInviteJoinsTheGuild()
	{
		string output = Play(NewDataDir(), Lobby + "tap InviteBoxBtn\nwait 3\nshow\ntap 000/InfoBtn\nwait 2\ntap InviteConfirmBtn\nwait 4\n"
			+ "tap GuildManageBtn\nwait 4\nshow\n", Mira);
		Assert.Equal("Anglers", Label(output, "GuildInviteBoxUI(Clone)/sv/grid/000/guildNameLb"));
		// Mira joins the two existing Anglers members as row 002, with the class4 grade.
		Assert.Equal("Mira", Label(output, Members + "002/nameLb"));
		Assert.Contains(Members + "002/grade [class4]", output);
	}

	[Fact]
	public void TakenGuildNameIsRefused()
	{
		string output = Play(NewDataDir(), Lobby + "tap GuildMakeBtn\nwait 3\ntype guildNameInput Anglers\nwait 2\nshow\n", Mira);
		Assert.Equal("This guild name is already taken.", Label(output, "PopupComponent(Clone)/text"));
		// A refused name is cleared from the input, so the label is empty.
		Assert.Equal("", Label(output, "GuildMakeUI(Clone)/guildNameInput/label"));
	}

	// A data folder whose stored guild list is Reelers alone: members as "userID:grade,..." (Mira 1001, Bram 2005), its join requests, level limit.
	const string Buffs = "{\"bType\":1,\"bLv\":0,\"bExp\":0},{\"bType\":2,\"bLv\":1,\"bExp\":0},{\"bType\":3,\"bLv\":1,\"bExp\":0},{\"bType\":4,\"bLv\":1,\"bExp\":0}";

	static string ReelersDir(string members, string requests = "", int limitLv = 5)
	{
		string dir = NewDataDir();
		// Turns each "id:grade" pair into one member object; for example, "1001:1,2005:4" becomes
		// members 1001 with class 1 and 2005 with class 4. A pair without a colon throws.
		string list = string.Join(",", System.Array.ConvertAll(members.Split(','), m => "{\"userID\":" + m.Split(':')[0] + ",\"guildClass\":" + m.Split(':')[1] + ",\"guildWeekCoin\":0}"));
		// requests is pasted into the array as raw JSON text, so "2005" gives [2005], and the
		// empty default gives [].
		File.WriteAllText(Path.Combine(dir, "server-state.json"), "{\"guilds\": [{\"guildName\":\"Reelers\",\"guildAmblem\":0,\"openState\":1,\"limitLv\":" + limitLv
			+ ",\"guild_message\":\"\",\"guildLv\":1,\"guildExp\":0,\"guildCoin\":0,\"sendMSGTime\":\"\",\"buff_list\":[" + Buffs + "],\"members\":[" + list + "],\"requests\":[" + requests + "]}]}");
		return dir;
	}

	/// <summary>
	/// Keeps only the text after the first "guilds" key, so a player ID that appears in player
	/// records is not counted as a member.
	/// </summary>
	static string Guilds(string dir) { return File.ReadAllText(Path.Combine(dir, "server-state.json")).Split("\"guilds\"")[1]; }

	[Fact]
	public void MasterPutsAMemberOut()
	{
		string dir = ReelersDir("1001:1,2005:4");
		string output = Play(dir, Lobby + "tap GuildManageBtn\nwait 4\nshow\ntap 001/classes/OutBtn\nwait 1\ntap YesBtn\nwait 3\nshow\n", Mira);
		Assert.Equal("Bram", Label(output, Members + "001/nameLb"));
		// Looks only at the dump after the last top bar, which is the one taken after the removal,
		// for any row 001.
		Assert.DoesNotContain(Members + "001/", output.Substring(output.LastIndexOf("TopUserInfo(Clone)/userInfo/lvLabel")));
		Assert.DoesNotContain("2005", Guilds(dir));
	}

	[Fact]
	public void MasterTakesAJoinRequest()
	{
		// Bram (2005) is the only pending request and is accepted from row 000.
		string output = Play(ReelersDir("1001:1", "2005"), Lobby + "tap GuildManageBtn\nwait 4\nshow\ntap requests/grid/000/ConfirmBtn\nwait 3\nshow\n", Mira);
		Assert.Equal("Bram", Label(output, "GuildManagerUI(Clone)/requests/grid/000/nameLb"));
		Assert.Equal("Bram", Label(output, Members + "001/nameLb"));
		Assert.Equal("There are no join requests.", Label(output, "GuildManagerUI(Clone)/requests/empty"));
	}

	[Fact]
	public void MasterCannotLeaveWhileThereAreMembers()
	{
		string dir = ReelersDir("1001:1,2005:4");
		string output = Play(dir, Lobby + "tap GuildManageBtn\nwait 4\ntap UnregistBtn\nwait 1\ntap YesBtn\nwait 2\nshow\n", Mira);
		Assert.Equal("The guild master can't leave while there are other members.", Label(output, "ToastManager/toast/mentLb"));
		Assert.Contains("1001", Guilds(dir));
	}

	[Fact]
	public void GuildMailGoesOutOnceADay()
	{
		string dir = ReelersDir("1001:1,2005:4");
		string output = Play(dir, Lobby + "tap GuildManageBtn\nwait 4\ntype titleInput Meet\ntype textInput At the pier\ntap SendBtn\nwait 2\n"
			+ "type titleInput Again\ntype textInput Late\ntap SendBtn\nwait 2\nshow\n", Mira);
		Assert.Equal("Guild mail can be sent only once a day.", Label(output, "mentLb"));
		string state = File.ReadAllText(Path.Combine(dir, "server-state.json"));
		// Counts occurrences by splitting: two copies of the first mail's text means Split returns
		// 3 parts.
		Assert.Equal(2, state.Split("At the pier").Length - 1);
		// The second mail's text never reached the state, which shows the once-a-day refusal held.
		Assert.DoesNotContain("Late", state);
	}

	[Fact]
	public void JoinRequestToAnApprovedGuildWaitsAndCanBeCancelled()
	{
		string dir = NewDataDir();
		string output = Play(dir, Lobby + "tap GuildSearchBtn\nwait 3\ntap InfoBtn\nwait 2\ntap guildRegistBtn\nwait 2\ntap okButton\nwait 1\n"
			+ "tap GuildSearchUI(Clone)/BackBtn\nwait 3\ntap ConfirmBoxBtn\nwait 3\nshow\n", Mira);
		Assert.Equal("Deep Blue", Label(output, "GuildConfirmUI(Clone)/body/guildName"));
		// Removes all whitespace so the saved request list can be matched as compact text: Mira's
		// 1001 is added after 2005.
		Assert.Contains("[2005,1001]", Guilds(dir).Replace(" ", "").Replace("\n", "").Replace("\r", ""));
		// A second run on the same folder opens the confirm box again and cancels the request.
		Play(dir, "wait 10\ntap ConfirmBoxBtn\nwait 3\ntap RegistCancelBtn\nwait 2\n", Mira);
		// Only the text after "Deep Blue" is checked, so 1001 must be missing from that guild's
		// part.
		Assert.DoesNotContain("1001", Guilds(dir).Split("Deep Blue")[1]);
	}

	[Fact]
	public void TooLittleGoldAsksToBuyGold()
	{
		string dir = NewDataDir();
		Play(dir, Lobby, Mira);
		string state = Path.Combine(dir, "server-state.json");
		// Replace needs the exact saved text, with the space after the colon; if it does not
		// match, the gold stays as it was.
		File.WriteAllText(state, File.ReadAllText(state).Replace("\"userGold\": 123450", "\"userGold\": 5000"));
		string output = Play(dir, "wait 10\ntap GuildMakeBtn\nwait 3\ntype guildNameInput Reelers\nwait 2\ntap okButton\ntap MakeBtn\nwait 2\nshow\n", Mira);
		Assert.Equal("Not enough gold. Go to the shop?", Label(output, "PopupComponent(Clone)/text"));
		Assert.DoesNotContain("Reelers", File.ReadAllText(state));
	}

	[Fact]
	public void MasterInvitesAPlayerWithoutAGuild()
	{
		string dir = ReelersDir("1001:1,2005:4");
		string output = Play(dir, Lobby + "tap GuildManageBtn\nwait 4\ntype findnameInput Bram\nwait 2\nshow\ntap okButton\n"
			+ "type findnameInput Tess\nwait 2\nshow\ntap InviteBtn\nwait 2\nshow\n", Mira);
		// Bram is already a member, so the search for him is refused; Tess has no guild and can be
		// invited.
		Assert.Equal("That player is already in a guild.", Label(output, "PopupComponent(Clone)/text"));
		Assert.Equal("Tess", Label(output, "GuildManagerUI(Clone)/inviting/item/nickLb"));
		Assert.Equal("Invitation sent.", Label(output, "mentLb"));
		// The first guildName after Tess's record must be Reelers, with the newline making sure
		// the value ends there.
		Assert.Contains("\"guildName\": \"Reelers\",\n", File.ReadAllText(Path.Combine(dir, "server-state.json")).Split("\"Tess\"")[1]);
	}

	[Fact]
	public void PlainMemberMayNotInvite()
	{
		// The grades are swapped, so Mira (1001) is a plain class 4 member and the search is
		// refused.
		string output = Play(ReelersDir("2005:1,1001:4"), Lobby + "tap GuildManageBtn\nwait 4\ntype findnameInput Tess\nwait 2\nshow\n", Mira);
		Assert.Equal("You don't have permission.", Label(output, "mentLb"));
	}

	[Fact]
	public void GuildLevelLimitKeepsAPlayerOut()
	{
		// The level limit is 20 and Mira is level 12, so the join is refused.
		string dir = ReelersDir("2005:1", limitLv: 20);
		string output = Play(dir, Lobby + "tap GuildSearchBtn\nwait 3\ntap InfoBtn\nwait 2\ntap guildRegistBtn\nwait 2\nshow\n", Mira);
		Assert.Equal("Only players at level 20 or higher can join this guild.", Label(output, "PopupComponent(Clone)/text"));
		Assert.DoesNotContain("1001", Guilds(dir));
	}

	[Fact]
	public void LeavingAGuildWaitsBeforeJoiningAgain()
	{
		string dir = ReelersDir("2005:1,1001:4");
		// Mira leaves as a plain member and then applies again in the same run, which meets the
		// waiting period.
		string output = Play(dir, Lobby + "tap GuildManageBtn\nwait 4\ntap UnregistBtn\nwait 1\ntap YesBtn\nwait 2\ntap okButton\nwait 3\n"
			+ "tap GuildSearchBtn\nwait 3\ntap InfoBtn\nwait 2\ntap guildRegistBtn\nwait 2\nshow\n", Mira);
		Assert.Equal("You left a guild recently. Please wait before joining another.", Label(output, "PopupComponent(Clone)/text"));
		Assert.DoesNotContain("1001", Guilds(dir));
	}
}
