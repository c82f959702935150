using Xunit;
using static Player;

// Fishing from the lobby: the Battle scene, cast, hook, reel, the result; a loss; no energy left.
public class FishingTests
{
	const string ToBattle = "tap GoFishingBtn\nwait 8\nshow\n";

	[Fact]
	public void GoFishingOpensTheCastingScreen()
	{
		string output = Play(NewDataDir(), JoinAsGuest + ToBattle);
		Assert.Equal("10", Label(output, "castingReady/equippedLureInfo/amount"));
		Assert.Equal("1", Label(output, "castingReady/txtNeedEnergy"));
	}
}
