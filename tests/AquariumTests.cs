/*
 * Drives the game through scripted inputs as the seeded player Mira, starting from the lobby, and
 * checks two things: the screen labels printed by each "show", and Mira's record in the
 * server-state.json that the run leaves in its data directory. Each test plays on a new data
 * directory, so no test sees another's changes. Stored and StoredFish read that file after Play
 * returns. Tank and Fish are shared script and path prefixes.
 */
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;
using static Player;

// The aquarium and the collection, played as Mira (the seed's Google player, past the tutorial) from the lobby.
public class AquariumTests
{
	const string Mira = "mira.google";
	/// <summary>
	/// The lobby-to-tank100 script that the aquarium tests extend with their own taps.
	/// </summary>
	const string Tank = Download + "wait 3\ntap AquariumBtn\nwait 3\ntap tank100\nwait 3\n";
	/// <summary>
	/// Path prefix of the fish grid's cells; "00" is the first cell.
	/// </summary>
	const string Fish = "Aquarium(Clone)/inTank/list/scrollview/fishGrid/";

	static JObject Stored(string dir)
	{
		// Reparses the file on every call, so it shows the state at the moment of the call; First
		// throws if no player named Mira is stored.
		return (JObject)JObject.Parse(File.ReadAllText(Path.Combine(dir, "server-state.json")))["players"].First(p => (string)p["userName"] == "Mira");
	}

	static JObject StoredFish(string dir, long idx)
	{
		// Returns null when no stored fish has that tank index, which the selling test relies on.
		return (JObject)Stored(dir)["aqua"]["fishData"].FirstOrDefault(f => (long)f["fishtankIDX"] == idx);
	}

	[Fact]
	public void FeedingAFishPaysEnergyAndStartsItsGrowth()
	{
		string dir = NewDataDir();
		string output = Play(dir, Tank + "tap fishGrid/00\nwait 1\ntap FeedBtn\nwait 1\ntap ConfirmBtn\nwait 2\nshow\n", Mira);
		// The first grid cell is the stored fish with fishtankIDX 12, as the growState check below
		// confirms.
		Assert.Equal("23", Label(output, "TopUserInfo(Clone)/userInfo/currenEnergyLabel"));
		Assert.Equal("Crucian Carp", Label(output, "detailPopup/feedingInfo/feedingPreFishInfo/fishName"));
		Assert.Matches(@"^0[12]:\d\d:\d\d$", Label(output, "detailPopup/feedingInfo/feedTimer/time"));
		Assert.Equal(1, (int)StoredFish(dir, 12)["growState"]);
	}

	[Fact]
	public void SellingAFishGivesItsValueAndTakesItFromTheTank()
	{
		string dir = NewDataDir();
		string output = Play(dir, Tank + "tap fishGrid/00\nwait 1\ntap SellBtn\nwait 2\ntap YesBtn\nwait 4\nshow\n", Mira);
		// The untouched gold in the locked-fish test is 123450, so the sale adds 350: 123450 + 350
		// = 123800.
		Assert.Equal("123800", Label(output, "TopUserInfo(Clone)/userInfo/goldLabel"));
		Assert.Equal("1/5", Label(output, "inTank/tankInfo/capacity"));
		// Searching only after the last goldLabel keeps the check to the final screen, since
		// earlier screens still list the cell.
		Assert.DoesNotContain(Fish + "00", output.Substring(output.LastIndexOf("goldLabel")));
		Assert.Null(StoredFish(dir, 12));
	}

	[Fact]
	public void ALockedFishIsNotSold()
	{
		string dir = NewDataDir();
		string output = Play(dir, Tank + "tap fishGrid/00\nwait 1\ntap unlockbtn\nwait 1\ntap SellBtn\nwait 2\nshow\n", Mira);
		Assert.Contains("mentLb \"This fish is locked.\"", output);
		Assert.Contains(Fish + "00/lockBtn", output);
		Assert.DoesNotContain("FishSellPopup", output);
		Assert.Equal(1, (int)StoredFish(dir, 12)["lockState"]);
		// Gold stays at its seeded 123450 because no sale happens.
		Assert.Equal(123450, (long)Stored(dir)["info"]["userGold"]);
	}

	[Fact]
	public void AFishBookRewardIsTakenOnce()
	{
		string dir = NewDataDir();
		string output = Play(dir, Download + "wait 3\ntap MenuBtn\nwait 1\ntap CollectBtn\nwait 3\ntap area1/AreaBtn\nwait 2\nshow\ntap 001/getBtn\nwait 3\ntap 001/getBtn\nwait 3\nshow\n", Mira);
		Assert.Equal("2/4", Label(output, "CollectUI(Clone)/area1/count"));
		Assert.Contains("grid/001/getBtn", output);
		Assert.Equal("326", Label(output, "TopUserInfo(Clone)/userInfo/jewelLabel"));
		// Past the last jewelLabel, the second screen no longer offers the button, so the second
		// tap gives nothing more.
		Assert.DoesNotContain("grid/001/getBtn", output.Substring(output.LastIndexOf("jewelLabel")));
		Assert.Equal(2, (int)Stored(dir)["fishbook"]["fishbookData"].First(b => (int)b["fishID"] == 2 && (int)b["appearID"] == 0)["getReward"]);
	}

	[Fact]
	public void AnAreasFishBookListsItsWildFish()
	{
		string output = Play(NewDataDir(), Download + "wait 3\ntap MenuBtn\nwait 1\ntap CollectBtn\nwait 3\ntap area2/AreaBtn\nwait 2\nshow\n", Mira);
		Assert.Equal("0/5", Label(output, "AreaCollectPopup(Clone)/collectCount"));
		Assert.Equal("Giant Catfish", Label(output, "AreaCollectPopup(Clone)/grid/000/fishName"));
		Assert.Equal("Flounder", Label(output, "AreaCollectPopup(Clone)/grid/004/fishName"));
	}

	[Fact]
	public void ACollectQuestRewardGivesTheNextStep()
	{
		string dir = NewDataDir();
		string output = Play(dir, Download + "wait 3\ntap MenuBtn\nwait 1\ntap CollectBtn\nwait 3\ntap area1/QuestBtn\nwait 2\ntap 000/getRewardBtn\nwait 3\nshow\n", Mira);
		// 123450 + 300: the first step's gold reward.
		Assert.Equal("123750", Label(output, "TopUserInfo(Clone)/userInfo/goldLabel"));
		// The row now shows the next step's reward and stars, and the stored rewardStep moves to
		// 2.
		Assert.Equal("5", Label(output, "grid/000/reward/lbAmount"));
		Assert.Equal("3", Label(output, "grid/000/reward/togleStars/s3"));
		Assert.Equal(2, (int)Stored(dir)["collect"]["collectData"].First(c => (int)c["questID"] == 1)["rewardStep"]);
	}
}
