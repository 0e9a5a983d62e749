using UnityEngine;

/// <summary>
/// A grid cell coordinate. A value type: callers reuse one instance in loops and fill it through
/// out parameters field by field.
/// </summary>
public struct GridPos
{
	public int x;
	public int y;

	public GridPos(int x, int y)
	{
		this.x = x;
		this.y = y;
	}

	/// <summary>
	/// The cell as a point in tile units, e.g. for offsets scaled by TileBase.LARGE_SIZE.
	/// </summary>
	public static implicit operator Vector3(GridPos p)
	{
		return new Vector3(p.x, p.y, 0);
	}
}
