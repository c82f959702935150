using System.IO;
using Xunit;
using static Player;

// The inventory and gear, played through the start from the lobby's inventory button.
public class InventoryTests
{
	const string Inven = "tap InvenBtn\nwait 3\ntap HelpBackBtn\nwait 1\n";

	[Fact]
	public void EquipTheOtherRod()
	{
		string dir = NewDataDir();
		string output = Play(dir, JoinAsGuest + Inven + "show\ntap rodGrid/001\nwait 1\ntap rodLineInfoPopup/equipButton\nwait 2\nshow\n");
		Assert.Equal("Carbon Rod", Label(output, "rodLineInfoPopup/rodinfo/rodName"));
		Assert.Contains("InventoryUI(Clone)/rodGrid/001/rodEquip", output.Substring(output.LastIndexOf("Equipped.")));
		Assert.Contains("\"onRodIDX\": 8", File.ReadAllText(Path.Combine(dir, "server-state.json")));
	}

	[Fact]
	public void SellALureButNotTheEquippedOne()
	{
		string dir = NewDataDir();
		string output = Play(dir, Download + "wait 3\n" + Inven + "tap tabs/lure\nwait 1\ntap lureGrid/001\nwait 1\ntap lureInfoPopup/dumpButton\nwait 2\ntap dumpBtn\nwait 2\n"
			+ "tap lureGrid/000\nwait 1\ntap lureInfoPopup/dumpButton\nwait 2\nshow\n", "mira.google");
		Assert.DoesNotContain("lureGrid/001/body", output);
		Assert.Contains("lureGrid/000/lureEquip", output);
		Assert.DoesNotContain("DumpPopup", output);
		string state = File.ReadAllText(Path.Combine(dir, "server-state.json"));
		Assert.DoesNotContain("\"lureIDX\": 11", state);
		Assert.Contains("\"lureIDX\": 3", state);
	}

	const string UpgradeFirstRod = "tap rodGrid/000\nwait 1\ntap rodLineInfoPopup/upgradeButton\nwait 2\nshow\ntap GoldUpgradeBtn\nwait 3\nshow\n";

	[Fact]
	public void UpgradeARodPaysGoldAndFibersThenLacksFibers()
	{
		string dir = NewDataDir();
		string output = Play(dir, Download + "wait 3\n" + Inven + UpgradeFirstRod + "tap GoldUpgradeBtn\nwait 2\nshow\n", "mira.google");
		Assert.Equal("+2", Label(output, "rodGrid/000/body/normbuildupLb"));
		Assert.Equal("122450", Label(output, "TopUserInfo(Clone)/userInfo/goldLabel"));
		Assert.Equal("2", Label(output, "UpgradePopup(Clone)/txtMyFiberCount"));
		Assert.Equal("Not enough Silk Fiber.", Label(output, "PopupComponent(Clone)/text"));
		Assert.Contains("\"rodBuildUpLV\": 3", File.ReadAllText(Path.Combine(dir, "server-state.json")));
	}

	[Fact]
	public void UpgradeWithTooLittleGoldIsRefused()
	{
		string dir = NewDataDir();
		Play(dir, Download, "mira.google");
		string state = Path.Combine(dir, "server-state.json");
		File.WriteAllText(state, File.ReadAllText(state).Replace("\"userGold\": 123450", "\"userGold\": 500"));
		string output = Play(dir, "wait 8\n" + Inven + UpgradeFirstRod, "mira.google");
		Assert.Equal("Not enough gold. Go to the shop?", Label(output, "PopupComponent(Clone)/text"));
		Assert.Equal("500", Label(output, "TopUserInfo(Clone)/userInfo/goldLabel"));
		Assert.Contains("\"rodBuildUpLV\": 2", File.ReadAllText(state));
	}

	[Fact]
	public void OptionChangeWithoutATicketIsRefused()
	{
		string output = Play(NewDataDir(), JoinAsGuest + Inven + "tap rodGrid/001\nwait 1\ntap rodLineInfoPopup/optionButton\nwait 2\ntap OptionChangeBtn\nwait 2\ntap ConfirmBtn\nwait 2\nshow\n");
		Assert.Equal("Not enough Option Change Ticket.", Label(output, "PopupComponent(Clone)/text"));
		Assert.DoesNotContain("OptionChangeResultPopup", output);
	}
}
