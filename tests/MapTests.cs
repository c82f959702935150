/*
 * Drives the game through Player's scripted taps and waits, then checks both the printed screen
 * labels and the server-state.json left in the data folder, for map select, sub-area opening and
 * boosting. WithPlayer builds a data folder from the embedded seed with one player's record edited
 * before the game starts, so each test fixes the opening timer it needs. Info reads that player's
 * info back after the run. Every test uses its own folder, so stored state never carries over from
 * one test to the next.
 */
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;
using static Player;

// Choosing where to fish: the map select from the lobby, a sub-area's detail, opening the sub-area of the next quest.
public class MapTests
{
	/// <summary>
	/// Download reaches the lobby. The show after MapSelectBtn prints the map grid once, so tests
	/// can check lock icons and unlock buttons before any tap changes them.
	/// </summary>
	const string OpenMap = Download + "wait 3\ntap MapSelectBtn\nwait 3\nshow\n";

	// A data folder whose stored players are the seed's, with one of them changed.
	internal static string WithPlayer(string socialID, Action<JToken> change)
	{
		// A fresh temp folder, so the server-state.json written below is the only stored state the
		// game finds there.
		string dir = NewDataDir();
		JObject seed;
		// The seed is parsed from the server assembly's embedded resource on each call, so the
		// edit below works on a fresh copy and not on the resource.
		using (StreamReader r = new StreamReader(typeof(GameServer.Server).Assembly.GetManifestResourceStream("seed.json")))
			seed = JObject.Parse(r.ReadToEnd());
		// First throws if no seed player has that socialID. The change edits that token in place
		// inside seed, which is why writing the whole players array next carries the edit.
		change(seed["players"].First(p => (string)p["socialID"] == socialID));
		// Only the players array is written back, under the same key in a new object.
		File.WriteAllText(Path.Combine(dir, "server-state.json"), new JObject { ["players"] = seed["players"] }.ToString());
		return dir;
	}

	/// <summary>
	/// Reads the file the game saved, so it is only meaningful after Play returns. Like WithPlayer,
	/// it throws when the socialID is absent.
	/// </summary>
	static JToken Info(string dir, string socialID)
	{
		JObject state = JObject.Parse(File.ReadAllText(Path.Combine(dir, "server-state.json")));
		return state["players"].First(p => (string)p["socialID"] == socialID)["info"];
	}

	[Fact]
	public void ChoosingAndBoostingOpenASubAreaTakesItsPriceAndGoesFishingThere()
	{
		// 25 minutes left: the price's 10-minute step does not change while the test plays
		string dir = WithPlayer("sora.google", p => p["info"]["openAreaTime"] = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() + 25 * 60000);
		// One session: boost sub1 of area 200 and show the price, confirm and show the open popup,
		// go back, open sub1's detail and fish book, then enter fishing from the detail popup.
		string output = Play(dir, OpenMap + "tap 200/sub1/unlockState/boostBtn\nwait 1\nshow\ntap yesButton\nwait 3\nshow\n"
			+ "tap NewMapOpenPopup(Clone)/BackBtn\nwait 1\ntap 200/sub1\nwait 2\ntap fishbookBtn\nwait 2\nshow\ntap MapDetailPopup(Clone)/EnterBtn\nwait 8\nshow\n", "sora.google");
		// The first show, before any tap, has sub2 still locked while sub1 carries the boost
		// button.
		Assert.Contains("Grid/200/sub2/lockIcon [ico_lock]", output);
		Assert.Contains("Grid/200/sub1/unlockState/boostBtn", output);
		// The price is read from the popup rather than fixed, and the jewel checks below expect it
		// taken from a starting 2000.
		int price = int.Parse(Label(output, "PopupComponent(Clone)/currency/currencyAmount"));
		Assert.Equal("Stone Rapids", Label(output, "NewMapOpenPopup(Clone)/mapName"));
		// Label takes the last screen showing the jewel label, so this is the balance after the
		// boost was paid.
		Assert.Equal((2000 - price).ToString(), Label(output, "TopUserInfo(Clone)/userInfo/jewelLabel"));
		Assert.Equal("Stone Rapids", Label(output, "MapDetailPopup(Clone)/subAreaNameLb"));
		// A fish not yet caught in the new sub-area's list shows as ???.
		Assert.Equal("???", Label(output, "AreaFishListPopup(Clone)/fish2/normal/fishName"));
		// Only the screens after the last open popup are searched, so sub1's unlock controls must
		// be gone once it has opened.
		Assert.DoesNotContain("Grid/200/sub1/unlockState", output.Substring(output.LastIndexOf("NewMapOpenPopup")));
		// its go button enters fishing there (1204): the casting screen, with the license quest of that sub-area
		Assert.Contains("BattleUI(Clone)/castingReady/txtNeedEnergy", output);
		Assert.Equal("Giant Catfish", Label(output, "QuestInfoPopup(Clone)/questinfo/fishinfo/fishName"));
		// A stored openAreaTime of 0 marks the opening as done. The stored jewels must match the
		// 2000 - price shown on screen.
		Assert.Equal(0, (long)Info(dir, "sora.google")["openAreaTime"]);
		Assert.Equal(2000 - price, (long)Info(dir, "sora.google")["userJewel"]);
	}

	[Fact]
	public void OpeningOnceTheWaitIsOverIsFree()
	{
		// openAreaTime 1 is a moment long past in Unix milliseconds, so the wait is over and the
		// map offers the free button instead of the boost.
		string dir = WithPlayer("rowan.google", p => p["info"]["openAreaTime"] = 1);
		string output = Play(dir, OpenMap + "tap 100/sub2/unlockState/freeBtn\nwait 3\nshow\n", "rowan.google");
		Assert.Contains("Grid/100/sub2/unlockState/freeBtn", output);
		Assert.Equal("Reed Bank", Label(output, "NewMapOpenPopup(Clone)/mapName"));
		// This is the same 100 gold that the refused-boost test leaves untouched, so the free
		// opening charged nothing.
		Assert.Equal("100", Label(output, "TopUserInfo(Clone)/userInfo/goldLabel"));
		Assert.Equal(0, (long)Info(dir, "rowan.google")["openAreaTime"]);
	}

	[Fact]
	public void BoostingWithTooLittleGoldIsRefused()
	{
		// The unedited seed: the refused boost below depends on the seed player's opening still
		// running and his gold falling short of the price.
		string dir = NewDataDir();
		// After the refusal popup is shown, noButton declines the trip to the shop, so the last
		// screens come from the map again.
		string output = Play(dir, OpenMap + "tap 100/sub2/unlockState/boostBtn\nwait 1\ntap yesButton\nwait 3\nshow\ntap noButton\nwait 1\n", "rowan.google");
		Assert.Equal("Not enough gold. Go to the shop?", Label(output, "PopupComponent(Clone)/text"));
		Assert.Equal("100", Label(output, "TopUserInfo(Clone)/userInfo/goldLabel"));
		// The boost button is still on the map after the last popup, so sub2 did not open.
		Assert.Contains("Grid/100/sub2/unlockState/boostBtn", output.Substring(output.LastIndexOf("PopupComponent")));
		// A non-zero stored openAreaTime means the opening is still waiting.
		Assert.NotEqual(0, (long)Info(dir, "rowan.google")["openAreaTime"]);
	}

	[Fact]
	public void TheQuestsShortcutToASubAreaStillOpeningOpensItsOpenPopup()
	{
		string dir = NewDataDir();
		// The first license quest's shortcut leads to a sub-area whose opening has not ended.
		// Instead of fishing it shows that sub-area's open popup, and boosting from there opens
		// it.
		string output = Play(dir, Download + "wait 3\ntap QuestBtn\nwait 3\ntap licenseQuest/grid/00/shortcutBtn\nwait 4\nshow\n"
			+ "tap boostopenbtn\nwait 1\ntap yesButton\nwait 3\nshow\n", "sora.google");
		// 1204 answers 2 for Stone Rapids, whose opening time runs: the map's open popup, with its timer and boost button
		Assert.Equal("Stone Rapids", Label(output, "MapOpenPopup(Clone)/mapName"));
		Assert.Contains("MapOpenPopup(Clone)/boostopenbtn", output);
		// The shortcut must never enter fishing while the sub-area is still closed.
		Assert.DoesNotContain("BattleUI", output);
		Assert.Equal("Stone Rapids", Label(output, "NewMapOpenPopup(Clone)/mapName"));
		Assert.Equal(0, (long)Info(dir, "sora.google")["openAreaTime"]);
	}

	[Fact]
	public void AnAreasLastQuestRewardShowsTheNextSubAreasOpeningAtOnce()
	{
		// Mira's stored quest progress is edited so that the first license quest offers its reward
		// button. Taking that reward starts the next sub-area's opening.
		string dir = WithPlayer("mira.google", p => { p["quest"]["mainQuestCount"] = 2; p["quest"]["mainQuestState"] = 1; });
		// After the reward, backing out of the open popup and the quest screen reaches the map
		// select within the same run.
		string output = Play(dir, Download + "wait 3\ntap QuestBtn\nwait 3\ntap licenseQuest/grid/00/getrewardBtn\nwait 4\nshow\n"
			+ "tap MapOpenPopup(Clone)/BackBtn\nwait 1\ntap QuestUI(Clone)/BackBtn\nwait 2\ntap MapSelectBtn\nwait 3\nshow\n", "mira.google");
		// the Giant Catfish quest, Stone Rapids' last: River Mouth's open popup with its timer and boost, and the map's in the same session
		Assert.Equal("River Mouth", Label(output, "MapOpenPopup(Clone)/mapName"));
		Assert.Contains("MapOpenPopup(Clone)/boostopenbtn", output);
		// The popup offers the boost but no open button, because the new wait has just started.
		Assert.DoesNotContain("MapOpenPopup(Clone)/openBtn", output);
		// On the map, sub2 of area 200 now shows a boost button while its wait runs.
		Assert.Contains("Grid/200/sub2/unlockState/boostBtn", output);
		JToken info = Info(dir, "mira.google");
		Assert.Equal(202, (int)info["openAreaID"]);
		// The time left on the stored opening in milliseconds. The accepted range of 3000000 to
		// 3600000 is 50 to 60 minutes.
		long wait = (long)info["openAreaTime"] - DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
		Assert.InRange(wait, 3000000, 3600000);
	}
}
