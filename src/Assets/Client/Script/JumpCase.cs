// Index of Fish.jumpinfos for a fish's size (FishScaler.jumpcase); above 3 is a big fish
public enum JumpCase
{
}
