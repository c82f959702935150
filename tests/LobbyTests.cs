/*
 * Plays the lobby's notices, energy, profile, settings, coupons and events, and checks labels and
 * the saved state. Tests that need a later state run a first Play, edit server-state.json, and
 * then run a second Play on the same folder.
 */
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using System.Text.RegularExpressions;
using Xunit;
using static Player;

// The lobby, the profile, the settings and the events, played through the start.
public class LobbyTests
{
	const string Mira = "mira.google";
	/// <summary>
	/// Dismisses the start's popup with okButton before reaching the lobby.
	/// </summary>
	const string Lobby = "wait 8\ntap okButton\nwait 10\n";

	[Fact]
	public void NoticesShowOneAfterAnotherAndEnergyGrows()
	{
		// Mira's charge time running out in a few seconds, rather than the seed's five minutes
		string dir = NewDataDir();
		Play(dir, Lobby, Mira);
		string path = Path.Combine(dir, "server-state.json");
		JObject state = JObject.Parse(File.ReadAllText(path));
		// Sets the charge time to 8000 ms after the current UTC time, in epoch milliseconds, so
		// energy grows during the run's waits.
		state["players"].First(p => (string)p["userName"] == "Mira")["info"]["energyTime"] = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() + 8000;
		File.WriteAllText(path, state.ToString());
		string output = Play(dir, "wait 8\nshow\ntap CloseBtn\nwait 2\nshow\ntap CloseBtn\nwait 40\nshow\n", Mira);
		// Exactly two notices are shown, one for each CloseBtn tap.
		Assert.Equal(2, Regex.Matches(output, "ServerNoticePopup\\(Clone\\)/bodyLb").Count);
		// The welcome notice has to show before the maintenance notice.
		Assert.True(output.IndexOf("Welcome to the summer fishing season!") < output.IndexOf("Server maintenance on Monday, 02:00 UTC."));
		Assert.DoesNotContain("Last week's notice.", output);
		Assert.Equal("26", Label(output, "TopUserInfo(Clone)/userInfo/currenEnergyLabel"));
	}

	[Fact]
	public void PictureAndNicknameAreKept()
	{
		string dir = NewDataDir();
		Play(dir, JoinAsGuest + "tap ProfileBtn\nwait 3\ntap ChangeProfileBtn\nwait 2\ntap p3\ntap selectBtn\nwait 2\ntap NickBtn\nwait 2\ntype NickInput Skipper\nwait 3\n");
		// The second run on the same folder checks that the changes were saved, not only shown.
		string output = Play(dir, "wait 10\ntap ProfileBtn\nwait 3\nshow\n");
		Assert.Equal("Skipper", Label(output, "UserInfo(Clone)/userinfo/userName"));
		Assert.Contains("UserInfo(Clone)/userinfo/profile/sprite [ico_profile_base2]", output);
	}

	[Fact]
	public void MusicSettingIsKeptAcrossARestart()
	{
		string dir = NewDataDir();
		Play(dir, JoinAsGuest + "tap MenuBtn\nwait 1\ntap ConfigBtn\nwait 3\ntap backmusicToggle\nwait 1\n");
		string output = Play(dir, "wait 10\ntap MenuBtn\nwait 1\ntap ConfigBtn\nwait 3\nshow\n");
		Assert.Contains("ConfigUI(Clone)/backmusicToggle (off)", output);
		Assert.Contains("ConfigUI(Clone)/effectToggle (on)", output);
	}

	[Fact]
	public void CouponIsUsedOnce()
	{
		string dir = NewDataDir();
		string coupon = "tap CouponBtn\nwait 2\ntype couponInput SUMMER2026\ntap OkBtn\nwait 1\nshow\nwait 2\n";
		string output = Play(dir, JoinAsGuest + "tap MenuBtn\nwait 1\ntap ConfigBtn\nwait 3\n" + coupon + coupon);
		Assert.Contains("Coupon redeemed! Check your mailbox.", output);
		Assert.Contains("This coupon has already been used.", output);
		// Only one saved record holds the coupon code, so the second use added nothing.
		Assert.Single(Regex.Matches(File.ReadAllText(Path.Combine(dir, "server-state.json")), "\"document\": \"SUMMER2026\""));
	}

	[Fact]
	public void UnknownAndExpiredCouponsAreRefused()
	{
		string output = Play(NewDataDir(), Lobby + "tap MenuBtn\nwait 1\ntap ConfigBtn\nwait 3\ntap CouponBtn\nwait 2\ntype couponInput NOSUCH\ntap OkBtn\nwait 1\nshow\nwait 2\n"
			+ "type couponInput SPRING2026\ntap OkBtn\nwait 1\nshow\n", Mira);
		Assert.Contains("This coupon does not exist.", output);
		Assert.Contains("This coupon has expired.", output);
		Assert.DoesNotContain("Coupon redeemed!", output);
	}

	[Fact]
	public void ConnectRewardIsTakenOnce()
	{
		string dir = NewDataDir();
		string output = Play(dir, Lobby + "tap ConnectEventListItem(Clone)\nwait 3\ntap RecvBtn\nwait 1\nshow\nwait 2\ntap RecvBtn\nwait 3\nshow\n", Mira);
		Assert.Contains("You got Jewels x10.", output);
		// The 10-jewel reward is counted once, and 331 is reached after a single claim.
		Assert.Equal("331", Label(output, "TopUserInfo(Clone)/userInfo/jewelLabel"));
		// The saved login reward count is 2 after the claim.
		Assert.Contains("\"loginRewardCount\": 2", File.ReadAllText(Path.Combine(dir, "server-state.json")));
	}

	[Fact]
	public void EnergyEventGivesARewardForEachTenEnergyUsed()
	{
		string recv = "tap RecvBtn\nwait 3\n";
		// Claims twice and then taps RecvBtn a third time, which finds nothing left.
		string output = Play(NewDataDir(), Lobby + "tap UseEnergyEventListItem(Clone)\nwait 3\n" + recv + recv + "tap RecvBtn\nwait 1\nshow\n", Mira);
		// The two claims together add 200 gold: 123450 + 200 = 123650.
		Assert.Equal("123650", Label(output, "TopUserInfo(Clone)/userInfo/goldLabel"));
		Assert.Equal("0", Label(output, "UseEnergyEventPopup(Clone)/remaincnt"));
		Assert.Contains("There is no reward to claim.", output);
		Assert.DoesNotContain("RelaySpendEventListItem", output);
	}

	[Fact]
	public void LogoutGoesBackToTheTitle()
	{
		string output = Play(NewDataDir(), Lobby + "tap MenuBtn\nwait 1\ntap ConfigBtn\nwait 3\ntap logoutBtn\nwait 2\nshow\n", Mira);
		Assert.Contains("TitlePanel(Clone)/versionLabel", output);
		Assert.DoesNotContain("LobbyUI", output);
	}
}
