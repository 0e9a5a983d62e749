/// <summary>
/// Collect types passed to Tile.collect beside the literal ones (0 chain, 1 chorus, 2 deliver,
/// 4 consumable, 5 adjacent, 8 boss).
/// </summary>
public static class TileCollectEvent
{
	/// <summary>
	/// A boss ability breaks the tile: it is removed, but GameScoreManager neither counts it
	/// toward the objectives nor scores it.
	/// </summary>
	public const int COLLECT_BREAK = 7;
}
