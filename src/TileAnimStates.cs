/// <summary>
/// Tile animation states that boss abilities put a tile in before they change it.
/// </summary>
public static class TileAnimStates
{
	/// <summary>
	/// The tile waits out the ability's delay, then plays the boss's change particles and redraws
	/// with its new type.
	/// </summary>
	public const int PRESTART = Tile.ANIM_QUEEN_CHANGE_TYPE;
}
