using System;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

// The way from the title to the lobby, played through the start as a player would (its commands on standard input).
public class StartTests
{
	const string Download = "wait 8\ntap okButton\nwait 8\n";
	const string JoinAsGuest = Download + "tap GuestBtn\nwait 1\ntype NickInput Angler\nwait 10\nshow\n";

	static string NewDataDir()
	{
		string dir = Path.Combine(Path.GetTempPath(), "program-test-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		return dir;
	}

	// Runs the start with the commands; returns what it printed, and fails on an exception in its log.
	static string Play(string dataDir, string commands, string googleUser = null, string language = null)
	{
		ProcessStartInfo psi = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "Start.dll") + "\"")
		{
			RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false,
			WorkingDirectory = AppContext.BaseDirectory,
		};
		psi.Environment["UNITY_PERSISTENT_DATA_PATH"] = dataDir;
		psi.Environment.Remove("UNITY_SOCIAL_USER");
		if (googleUser != null) psi.Environment["UNITY_SOCIAL_USER"] = googleUser;
		psi.Environment["UNITY_LANGUAGE"] = language ?? "English";
		using (Process p = Process.Start(psi))
		{
			var errors = p.StandardError.ReadToEndAsync();
			var output = p.StandardOutput.ReadToEndAsync();
			p.StandardInput.Write(commands);
			p.StandardInput.Close();
			bool stopped = p.WaitForExit(180000);
			if (!stopped) { p.Kill(true); p.WaitForExit(); }
			Assert.True(stopped, "the start did not stop");
			Assert.DoesNotContain("Exception", errors.Result);
			return output.Result;
		}
	}

	// The label's text in the last screen that shows it.
	static string Label(string output, string path)
	{
		MatchCollection m = Regex.Matches(output, Regex.Escape(path) + " \"([^\"]*)\"");
		Assert.True(m.Count > 0, path + " is not on screen");
		return m[m.Count - 1].Groups[1].Value;
	}

	[Fact]
	public void NewGuestJoinsAndReachesTheLobby()
	{
		string output = Play(NewDataDir(), "wait 1\nshow\n" + JoinAsGuest);
		Assert.Equal("1.2.3(L)", Label(output, "TitlePanel(Clone)/versionLabel"));
		Assert.Equal("1", Label(output, "TopUserInfo(Clone)/userInfo/lvLabel"));
		Assert.Equal("1000", Label(output, "TopUserInfo(Clone)/userInfo/goldLabel"));
		Assert.Equal("50", Label(output, "TopUserInfo(Clone)/userInfo/jewelLabel"));
	}

	[Fact]
	public void TakenNicknameIsRefused()
	{
		string output = Play(NewDataDir(), Download + "tap GuestBtn\ntype NickInput Mira\nwait 2\nshow\n");
		Assert.NotEqual("", Label(output, "ToastManager/toast(Clone)/mentLb"));
		Assert.Equal("Mira", Label(output, "NickPopup(Clone)/NickInput/label"));
		Assert.DoesNotContain("TopUserInfo", output);
	}

	[Fact]
	public void KoreanDeviceMustAgreeToTheTermsBeforeSignIn()
	{
		string output = Play(NewDataDir(), Download + "tap ConfirmBtn\nwait 1\nshow\ntap okButton\ntap AllAgreeBtn\ntap ConfirmBtn\nwait 5\nshow\n", null, "Korean");
		Assert.NotEqual("", Label(output, "PopupComponent(Clone)/text"));
		Assert.Contains("LoginPopup(Clone)/GuestBtn", output.Substring(output.LastIndexOf("termToggle")));
	}

	[Fact]
	public void ReturningPlayerLogsInWithoutJoiningAgain()
	{
		string dir = NewDataDir();
		Play(dir, JoinAsGuest);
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
		string output = Play(dir, "wait 8\ntap MenuBtn\nwait 1\ntap ConfigBtn\nwait 2\ntap ggloginbtn\nwait 3\nshow\ntap UseOldBtn\nwait 10\nshow\n", "mira.google");
		Assert.Equal("12", Label(output, "AccountSelectPopup(Clone)/lvLb"));
		Assert.Equal("123450", Label(output, "TopUserInfo(Clone)/userInfo/goldLabel"));
	}

	[Fact]
	public void MaintenanceShowsAPopupAndQuits()
	{
		string dir = NewDataDir();
		File.WriteAllText(Path.Combine(dir, "server-state.json"), "{\"serverStatus\":0}");
		string output = Play(dir, "wait 4\nshow\ntap okButton\nwait 60\nshow\n");
		Assert.NotEqual("", Label(output, "PopupComponent(Clone)/text"));
		Assert.Single(Regex.Matches(output, "versionLabel"));
		Assert.DoesNotContain("TopUserInfo", output);
	}
}
