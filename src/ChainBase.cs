using UnityEngine;

/// <summary>
/// Only the tile type and the count are exposed.
/// </summary>
public abstract class ChainBase
{
	//object encapsulating a list of tiles

	public abstract int getTileType();
	public abstract int getCount();
}
