/*
 * Plays the game's start flow end to end through Player's helpers. Each test gets a data directory
 * from NewDataDir and hands Play a newline-separated command script, sometimes with a third and
 * fourth argument. It then checks the dumped output with Label or reads server-state.json in that
 * directory. Tests that call Play twice on one directory rely on the state the first run left
 * there.
 */
using System.IO;
using System.Text.RegularExpressions;
using Xunit;
using static Player;

// The way from the title to the lobby, played through the start as a player would (its commands on standard input).
public class StartTests
{
	[Fact]
	public void NewGuestJoinsAndReachesTheLobby()
	{
		// The show before JoinAsGuest dumps the title screen, which is where the version label is
		// read.
		string output = Play(NewDataDir(), "wait 1\nshow\n" + JoinAsGuest);
		Assert.Equal("1.2.3(L)", Label(output, "TitlePanel(Clone)/versionLabel"));
		Assert.Equal("1", Label(output, "TopUserInfo(Clone)/userInfo/lvLabel"));
		Assert.Equal("1000", Label(output, "TopUserInfo(Clone)/userInfo/goldLabel"));
		Assert.Equal("50", Label(output, "TopUserInfo(Clone)/userInfo/jewelLabel"));
	}

	[Fact]
	public void TakenNicknameIsRefused()
	{
		string output = Play(NewDataDir(), Download + "tap GuestBtn\ntype NickInput Mira\nwait 1\nshow\n");
		// A non-empty toast, the nickname still in the input and no TopUserInfo together show the
		// join stopped at the nickname popup.
		Assert.NotEqual("", Label(output, "ToastManager/toast/mentLb"));
		Assert.Equal("Mira", Label(output, "NickPopup(Clone)/NickInput/label"));
		Assert.DoesNotContain("TopUserInfo", output);
	}

	[Fact]
	public void KoreanDeviceMustAgreeToTheTermsBeforeSignIn()
	{
		// The third argument is null here, while "Korean" goes in as the fourth. The first show
		// captures the popup that okButton then closes.
		string output = Play(NewDataDir(), Download + "tap ConfirmBtn\nwait 1\nshow\ntap okButton\ntap AllAgreeBtn\ntap ConfirmBtn\nwait 5\nshow\n", null, "Korean");
		Assert.NotEqual("", Label(output, "PopupComponent(Clone)/text"));
		// Searching only after the last termToggle checks that GuestBtn appears in a dump taken
		// after the terms panel.
		Assert.Contains("LoginPopup(Clone)/GuestBtn", output.Substring(output.LastIndexOf("termToggle")));
	}

	[Fact]
	public void ReturningPlayerLogsInWithoutJoiningAgain()
	{
		string dir = NewDataDir();
		Play(dir, JoinAsGuest);
		// This snapshot, compared after the second run, shows that logging in again wrote nothing
		// to the server state.
		string players = File.ReadAllText(Path.Combine(dir, "server-state.json"));
		string output = Play(dir, "wait 8\ntap ProfileBtn\nwait 3\nshow\n");
		Assert.DoesNotContain("GuestBtn", output);
		Assert.Equal("Angler", Label(output, "UserInfo(Clone)/userinfo/userName"));
		Assert.Equal(players, File.ReadAllText(Path.Combine(dir, "server-state.json")));
	}

	[Fact]
	public void NewGooglePlayerIsCheckedJoinedAndLoggedIn()
	{
		string dir = NewDataDir();
		string output = Play(dir, Download + "wait 3\nshow\n", "new.google");
		Assert.DoesNotContain("GuestBtn", output);
		Assert.Equal("1000", Label(output, "TopUserInfo(Clone)/userInfo/goldLabel"));
		Assert.Contains("new.google", File.ReadAllText(Path.Combine(dir, "server-state.json")));
	}

	[Fact]
	public void KnownGoogleAccountLogsInAtOnce()
	{
		string output = Play(NewDataDir(), Download + "wait 3\nshow\n", "mira.google");
		Assert.DoesNotContain("GuestBtn", output);
		Assert.Equal("12", Label(output, "TopUserInfo(Clone)/userInfo/lvLabel"));
		Assert.Equal("123450", Label(output, "TopUserInfo(Clone)/userInfo/goldLabel"));
	}

	[Fact]
	public void GuestLinkingAKnownGoogleAccountChoosesItInAccountSelect()
	{
		string dir = NewDataDir();
		Play(dir, JoinAsGuest);
		// The show after ggloginbtn captures AccountSelectPopup. UseOldBtn then picks the existing
		// account, whose gold the lobby shows.
		string output = Play(dir, "wait 8\ntap MenuBtn\nwait 1\ntap ConfigBtn\nwait 2\ntap ggloginbtn\nwait 3\nshow\ntap UseOldBtn\nwait 10\nshow\n", "mira.google");
		Assert.Equal("12", Label(output, "AccountSelectPopup(Clone)/lvLb"));
		Assert.Equal("123450", Label(output, "TopUserInfo(Clone)/userInfo/goldLabel"));
	}

	[Fact]
	public void MaintenanceShowsAPopupAndQuits()
	{
		string dir = NewDataDir();
		// Seeding serverStatus 0 before any run sets up the maintenance case.
		File.WriteAllText(Path.Combine(dir, "server-state.json"), "{\"serverStatus\":0}");
		string output = Play(dir, "wait 4\nshow\ntap okButton\nwait 60\nshow\n");
		Assert.NotEqual("", Label(output, "PopupComponent(Clone)/text"));
		// Exactly one match means the show after okButton and the long wait printed no title panel
		// again.
		Assert.Single(Regex.Matches(output, "versionLabel"));
		Assert.DoesNotContain("TopUserInfo", output);
	}
}
