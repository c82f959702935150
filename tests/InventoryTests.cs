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
}
