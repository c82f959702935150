// AquaFishData.growState
public enum FeedState
{
	NOFEED = 0,
	ONFEED = 1,
	BOOST = 2,	// grown (fed to the end or boosted)
}
