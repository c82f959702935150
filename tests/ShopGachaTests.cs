using System.IO;
using Newtonsoft.Json.Linq;
using Xunit;
using static Player;

// The shop (store goods for jewels, the unpaid in-app purchase) and the gacha (draws, the free draw's cool time, the ad draw).
public class ShopGachaTests
{
	const string OpenShop = "tap ShopBtn\nwait 3\n";

	static JObject Info(string dir)
	{
		return (JObject)JObject.Parse(File.ReadAllText(Path.Combine(dir, "server-state.json")))["players"].Last["info"];
	}

	[Fact]
	public void GoldAndEnergyAreBoughtWithJewels()
	{
		string dir = NewDataDir();
		string output = Play(dir, JoinAsGuest + OpenShop + "tap GoldTab\nwait 1\ntap grid/1/BuyBtn\nwait 1\ntap YesBtn\nwait 3\n"
			+ "tap EnergyTab\nwait 1\ntap grid/1/BuyBtn\nwait 1\ntap YesBtn\nwait 3\nshow\n");
		Assert.Equal("5", Label(output, "ShopUI(Clone)/scrollview/grid/1/txtCharge"));
		Assert.Equal("2000", Label(output, "TopUserInfo(Clone)/userInfo/goldLabel"));
		Assert.Equal("35", Label(output, "TopUserInfo(Clone)/userInfo/jewelLabel"));
		Assert.Equal("40", Label(output, "TopUserInfo(Clone)/userInfo/currenEnergyLabel"));
		Assert.Equal(35, (int)Info(dir)["userJewel"]);
	}

	[Fact]
	public void JewelPackIsUnpaidAndGivesNothing()
	{
		string dir = NewDataDir();
		string output = Play(dir, JoinAsGuest + OpenShop + "tap grid/1/BuyBtn\nwait 3\nshow\n");
		Assert.Equal("Jewels 200", Label(output, "ShopUI(Clone)/scrollview/grid/1/txtName"));
		Assert.Equal("50", Label(output, "TopUserInfo(Clone)/userInfo/jewelLabel"));
		Assert.Equal(50, (int)Info(dir)["userJewel"]);
	}
}
