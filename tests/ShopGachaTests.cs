/*
 * Plays the shop and gacha as a new guest through Player.Play, then checks shown balances, popups
 * and the stored server-state.json. Joined runs the game once to create the guest, edits the last
 * stored player and writes the file back, so the test's own run starts from that state. Member
 * uses Joined to add membership and a full bonus gauge. Tests on a fresh folder begin with
 * JoinAsGuest, while tests on a Joined folder begin with a plain wait.
 */
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;
using static Player;

// The shop (store goods for jewels, the unpaid in-app purchase) and the gacha (draws, the free draw's cool time, the ad draw).
public class ShopGachaTests
{
	const string OpenShop = "tap ShopBtn\nwait 3\n";

	static JObject Info(string dir)
	{
		// Last is the guest these tests created.
		return (JObject)JObject.Parse(File.ReadAllText(Path.Combine(dir, "server-state.json")))["players"].Last["info"];
	}

	// A guest who has joined, then changed in the stored state.
	static string Joined(System.Action<JObject> change)
	{
		string dir = NewDataDir();
		// This join run's output is unused; it only leaves the stored guest behind.
		Play(dir, JoinAsGuest);
		string path = Path.Combine(dir, "server-state.json");
		JObject state = JObject.Parse(File.ReadAllText(path));
		// The change edits a token inside state, so writing state back keeps the edit.
		change((JObject)state["players"].Last);
		File.WriteAllText(path, state.ToString());
		return dir;
	}

	// A member with a full bonus gauge.
	static string Member()
	{
		return Joined(p =>
		{
			p["info"]["memberGrade"] = 1;
			p["info"]["memberEndTime"] = 4102444800000;
			// bonusGage 50 is what FullBonusGaugeRewardIsMailed shows as a full 50/50.
			p["info"]["bonusGage"] = 50;
		});
	}

	[Fact]
	public void GoldAndEnergyAreBoughtWithJewels()
	{
		string dir = NewDataDir();
		// Buys the second gold goods and then the second energy goods, each confirmed.
		string output = Play(dir, JoinAsGuest + OpenShop + "tap GoldTab\nwait 1\ntap grid/1/BuyBtn\nwait 1\ntap YesBtn\nwait 3\n"
			+ "tap EnergyTab\nwait 1\ntap grid/1/BuyBtn\nwait 1\ntap YesBtn\nwait 3\nshow\n");
		Assert.Equal("5", Label(output, "ShopUI(Clone)/scrollview/grid/1/txtCharge"));
		Assert.Equal("2000", Label(output, "TopUserInfo(Clone)/userInfo/goldLabel"));
		// A guest starts with 50 jewels (see JewelPackIsUnpaidAndGivesNothing), so the two buys
		// cost 15 together: 5 shown for the energy goods and 10 for the gold.
		Assert.Equal("35", Label(output, "TopUserInfo(Clone)/userInfo/jewelLabel"));
		Assert.Equal("40", Label(output, "TopUserInfo(Clone)/userInfo/currenEnergyLabel"));
		Assert.Equal(35, (int)Info(dir)["userJewel"]);
	}

	[Fact]
	public void JewelPackIsUnpaidAndGivesNothing()
	{
		string dir = NewDataDir();
		// The jewel pack goes to billing and is left unpaid, so jewels stay at 50 both on screen
		// and in storage.
		string output = Play(dir, JoinAsGuest + OpenShop + "tap grid/1/BuyBtn\nwait 3\nshow\n");
		Assert.Equal("Jewels 200", Label(output, "ShopUI(Clone)/scrollview/grid/1/txtName"));
		Assert.Equal("50", Label(output, "TopUserInfo(Clone)/userInfo/jewelLabel"));
		Assert.Equal(50, (int)Info(dir)["userJewel"]);
	}

	[Fact]
	public void EnergyOverTheMaximumIsMailed()
	{
		string dir = NewDataDir();
		// The third energy goods overfills energy. The screen caps at 100, and an item amount of
		// 10 is mailed.
		string output = Play(dir, JoinAsGuest + OpenShop + "tap EnergyTab\nwait 1\ntap grid/2/BuyBtn\nwait 1\ntap YesBtn\nwait 2\nshow\n");
		Assert.Contains("mentLb \"Your energy is full. The extra energy was sent to your mailbox.\"", output);
		Assert.Equal("100", Label(output, "TopUserInfo(Clone)/userInfo/currenEnergyLabel"));
		JObject player = (JObject)JObject.Parse(File.ReadAllText(Path.Combine(dir, "server-state.json")))["players"].Last;
		Assert.Equal(10, (int)player["mail"]["itemData"].Last["amount"]);
	}

	[Fact]
	public void TooFewJewelsAskToGoToTheJewelShop()
	{
		// The first premium draw costs 30 of 50 jewels and leaves 20. The second draw is then
		// refused, and yesButton leads to the shop with its jewel tab on.
		string output = Play(NewDataDir(), JoinAsGuest + "tap GotchaBtn\nwait 3\ntap premiumBtn\nwait 3\ntap OkBtn\nwait 2\ntap premiumBtn\nwait 1\nshow\ntap yesButton\nwait 3\nshow\n");
		Assert.Equal("Not enough jewels. Go to the shop?", Label(output, "PopupComponent(Clone)/text"));
		Assert.Contains("ShopUI(Clone)/JewelTab (on)", output);
	}

	[Fact]
	public void GachaDrawLandsInTheInventory()
	{
		string dir = NewDataDir();
		string output = Play(dir, JoinAsGuest + "tap GotchaBtn\nwait 3\nshow\ntap premiumBtn\nwait 3\nshow\n");
		// A price of 30 against the starting 50 explains the 20 jewels left.
		Assert.Equal("30", Label(output, "GotchaUI(Clone)/premiumDcPrice"));
		Assert.Equal("100", Label(output, "GotchaResultUI(Clone)/bonusGoldLb"));
		Assert.Equal("20", Label(output, "TopUserInfo(Clone)/userInfo/jewelLabel"));
		JObject inven = (JObject)JObject.Parse(File.ReadAllText(Path.Combine(dir, "server-state.json")))["players"].Last["inven"];
		// Rods and lures together must total 5 after the single draw.
		Assert.Equal(5, inven["rodData"].Count() + inven["lureData"].Count());
		Assert.Contains("GotchaResultUI(Clone)/sp", output);
	}

	[Fact]
	public void FreeDrawWaitsForItsCoolTime()
	{
		string dir = NewDataDir();
		// The free draw works, but tapping the normal draw while its cool time runs brings the
		// not-ready popup, and gold stays at 1000.
		string output = Play(dir, JoinAsGuest + "tap GotchaBtn\nwait 3\ntap normalFreeBtn\nwait 3\nshow\ntap OkBtn\nwait 2\ntap normalBtn\nwait 1\nshow\n");
		Assert.Contains("GotchaResultUI(Clone)/normal", output);
		Assert.Equal("The free gotcha isn't ready yet.", Label(output, "PopupComponent(Clone)/text"));
		Assert.Equal("1000", Label(output, "TopUserInfo(Clone)/userInfo/goldLabel"));
		// The stored cool time ends later than now.
		Assert.True((long)Info(dir)["normalCooltime"] > System.DateTimeOffset.UtcNow.ToUnixTimeMilliseconds());
	}

	[Fact]
	public void AdDrawGivesAnItemAndStartsItsCoolTime()
	{
		string dir = NewDataDir();
		string output = Play(dir, JoinAsGuest + "tap GotchaBtn\nwait 3\ntap adBtn\nwait 3\nshow\ntap OkBtn\nwait 2\nshow\n");
		Assert.Contains("GotchaResultUI(Clone)/normal", output);
		// The ad timer label is parsed as an integer and must be above 1700.
		Assert.True(int.Parse(Label(output, "GotchaUI(Clone)/adTimer/timerLabel")) > 1700);
		JObject inven = (JObject)JObject.Parse(File.ReadAllText(Path.Combine(dir, "server-state.json")))["players"].Last["inven"];
		// The ad draw's item shows as lines plus lures totalling 5.
		Assert.Equal(5, inven["lineData"].Count() + inven["lureData"].Count());
	}

	[Fact]
	public void SpecialGoodsAskAGuestForAMembershipThatBillingLeavesUnpaid()
	{
		string dir = NewDataDir();
		// The guest taps a special goods and is asked to buy a membership. Yes opens the
		// membership popup, and Silver is tapped, but billing leaves it unpaid.
		string output = Play(dir, JoinAsGuest + OpenShop + "tap SpecialTab\nwait 1\ntap grid/000/buybtn\nwait 1\nshow\ntap yesButton\nwait 2\ntap SilverBuyBtn\nwait 2\nshow\n");
		Assert.Equal("You need a membership for this. Buy one now?", Label(output, "PopupComponent(Clone)/text"));
		// After the last plain popup, the membership popup is still on screen.
		Assert.Contains("MembershipBuyPopup(Clone)/SilverBuyBtn", output.Substring(output.LastIndexOf("PopupComponent")));
		// memberGrade stays 0 because nothing was paid.
		Assert.Equal(0, (int)Info(dir)["memberGrade"]);
	}

	[Fact]
	public void MemberBuysSpecialGoodsOnce()
	{
		string dir = Member();
		// The member buys the second special goods for jewels, with confirmation.
		string output = Play(dir, "wait 8\n" + OpenShop + "tap SpecialTab\nwait 1\ntap grid/001/buybtn\nwait 1\ntap YesBtn\nwait 3\nshow\n");
		Assert.Equal("10", Label(output, "TopUserInfo(Clone)/userInfo/jewelLabel"));
		// After the last jewel label, that goods has no buy button, so it can only be bought once.
		Assert.DoesNotContain("grid/001/buybtn", output.Substring(output.LastIndexOf("jewelLabel")));
		JObject player = (JObject)JObject.Parse(File.ReadAllText(Path.Combine(dir, "server-state.json")))["players"].Last;
		// The bought rod is rodID 2, and specialBought stores 2 as its first entry.
		Assert.Equal(2, (int)player["inven"]["rodData"].Last["rodID"]);
		Assert.Equal(2, (int)player["specialBought"][0]);
	}

	[Fact]
	public void FullBonusGaugeRewardIsMailed()
	{
		string dir = Member();
		// Opens the bonus info, shows the full gauge and receives the reward.
		string output = Play(dir, "wait 8\ntap GotchaBtn\nwait 3\ntap BonusInfoBtn\nwait 1\nshow\ntap recvBtn\nwait 2\nshow\n");
		Assert.Equal("50/50", Label(output, "BonusInfoPopup(Clone)/progressLb"));
		Assert.Equal("The reward was sent to your mailbox.", Label(output, "PopupComponent(Clone)/text"));
		JObject player = (JObject)JObject.Parse(File.ReadAllText(Path.Combine(dir, "server-state.json")))["players"].Last;
		// The gauge is reset to 0, and the reward arrives as mail with sortID 6.
		Assert.Equal(0, (int)player["info"]["bonusGage"]);
		Assert.Equal(6, (int)player["mail"]["itemData"].Last["sortID"]);
	}

	[Fact]
	public void DrawIntoAFullInventoryIsMailed()
	{
		// Rod and line inventory sizes are both set to 2 before the free draw.
		string dir = Joined(p => { p["inven"]["rodInvenSize"] = 2; p["inven"]["lineInvenSize"] = 2; });
		string output = Play(dir, "wait 8\ntap GotchaBtn\nwait 3\ntap normalFreeBtn\nwait 3\ntap OkBtn\nwait 1\nshow\n");
		Assert.Contains("mentLb \"Your inventory is full, so the reward was sent to your mailbox.\"", output);
		JObject player = (JObject)JObject.Parse(File.ReadAllText(Path.Combine(dir, "server-state.json")))["players"].Last;
		Assert.Equal(2, player["inven"]["rodData"].Count());
		// The drawn item ends up mailed as sortID 11 or 12, since either a rod or a line could be
		// drawn.
		Assert.Contains((int)player["mail"]["itemData"].Last["sortID"], new[] { 11, 12 });
	}
}
