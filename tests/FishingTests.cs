using System.Linq;
using Xunit;
using static Player;

// Fishing from the lobby: the Battle scene, cast, hook, reel, the result; a loss; no energy left.
public class FishingTests
{
	const string Girl = "tap GirlTextBig(Clone)/body\ntap GirlTextBig(Clone)/body\nwait 1\n";
	// A new guest's first fishing, through the tutorials: the lobby's go-fishing tutorial, the quest, casting, hooking, reeling.
	const string ToBattle = JoinAsGuest + Girl + "tap GoBtn\nwait 8\nshow\ntap QuestInfoPopup(Clone)/BackBtn\nwait 2\n" + Girl + "tap CastingTutorial(Clone)/body\nwait 1\n";
	const string Cast = "hold touchBody 0.1 0 300\nwait 5\nshow\n";
	const string Hook = Girl + "tap HookTutorial(Clone)/body\nwait 1\nhold hookevent 0.2\nwait 4\n" + Girl + "tap ReelTutorial(Clone)/body\nwait 1\n";
	static readonly string Reel = string.Concat(Enumerable.Repeat("hold BattleUI(Clone)/reelController 0.4\ntap GirlTextMini(Clone)/body\ntap GirlTextMini(Clone)/body\n", 15));

	[Fact]
	public void NewPlayerCatchesAFishAndSellsIt()
	{
		string output = Play(NewDataDir(), ToBattle + Cast + Hook + Reel + "wait 3\n" + Girl + "show\ntap ResultTutorial(Clone)/body/backbtn\nwait 1\ntap SellBtn\nwait 4\nshow\ntap castingReady/BackBtn\nwait 8\nshow\n");
		Assert.Equal("1", Label(output, "castingReady/txtNeedEnergy"));
		Assert.Equal("Bluegill", Label(output, "PvEResult(Clone)/mainBody/fishInfo/fishName"));
		uint price = uint.Parse(Label(output, "PvEResult(Clone)/mainBody/fishInfo/price"));
		Assert.Equal("20", Label(output, "PvEResult(Clone)/mainBody/fishInfo/exp"));
		Assert.Contains("LobbyUI(Clone)/MainMenuUI", output.Substring(output.LastIndexOf("castingReady")));
		Assert.Equal((1000 + price).ToString(), Label(output, "TopUserInfo(Clone)/userInfo/goldLabel"));
		Assert.Equal("29", Label(output, "TopUserInfo(Clone)/userInfo/currenEnergyLabel"));
	}
}
