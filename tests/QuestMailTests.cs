using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;
using static Player;

// Quests and mail, played from the lobby.
public class QuestMailTests
{
	const string OpenMail = "tap MailBtn\nwait 3\n";

	static JObject Stored(string dir) { return (JObject)JObject.Parse(File.ReadAllText(Path.Combine(dir, "server-state.json")))["players"].Last; }

	[Fact]
	public void MailIsReadItsRodTakenIntoTheInventoryAndALetterDeleted()
	{
		string dir = NewDataDir();
		string output = Play(dir, JoinAsGuest + OpenMail + "show\ntap 002/OpenBtn\nwait 2\ntap DetailBtn0\nwait 2\nshow\ntap ReceiveBtn\nwait 2\nshow\n"
			+ "tap ItemMailPopup(Clone)/BackBtn\nwait 1\ntap 000/OpenBtn\nwait 2\ntap DumpBtn\nwait 2\nshow\n");
		Assert.Equal("Carbon Rod", Label(output, "RodLineDetailPopup(Clone)/rodlistitem/rodName"));
		Assert.Equal("You got Carbon Rod!", Label(output, "ToastManager/toast(Clone)/mentLb"));
		Assert.Contains("ItemMailPopup(Clone)/slot0/receiveMark", output);
		Assert.Equal("3", Label(output, "MailUI(Clone)/mailcount"));
		JObject p = Stored(dir);
		Assert.Contains(p["inven"]["rodData"], r => (int)r["rodID"] == 2);
		Assert.Equal(3, p["mail"]["letterData"].Count());
		Assert.Equal(1, (int)p["mail"]["letterData"].First(l => (string)l["title"] == "Gear box")["checkRead"]);
	}

	[Fact]
	public void MailItemTakenTwiceIsGivenOnce()
	{
		string dir = NewDataDir();
		Play(dir, JoinAsGuest + OpenMail + "tap 002/OpenBtn\nwait 2\ntap DetailBtn0\nwait 2\ntap ReceiveBtn\nwait 2\ntap allgetBtn\nwait 3\n");
		JObject inven = (JObject)Stored(dir)["inven"];
		Assert.Equal(2, inven["rodData"].Count());
		Assert.Equal(2, inven["lineData"].Count());
		Assert.Equal(10, (int)inven["lureData"].Last["amount"]);
	}
}
