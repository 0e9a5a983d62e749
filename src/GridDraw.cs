using UnityEngine;

/// <summary>
/// Builds the background of the grid under bgParent: per cell a centre sprite (slot 8) and a border
/// piece (slots 0-7, one per neighbour direction) wherever the neighbour is off the board. Cells
/// under a multi-cell boss start dark until normalizeBGTiles restores them. Sprites are left for
/// the art to fill; only the objects, positions and tints are made here.
/// </summary>
public class GridDraw
{
	const int CENTRE = 8;
	static readonly int[] DIR_X = { -1, 0, 1, -1, 1, -1, 0, 1 };
	static readonly int[] DIR_Y = { -1, -1, -1, 0, 0, 1, 1, 1 };
	static readonly Color DARK = new Color(0.25f, 0.25f, 0.25f, 1f);

	public SpriteRenderer[,] _SpritesPositions;

	GridRectangular _Grid;

	public GridDraw(GridRectangular grid, Transform bgParent)
	{
		_Grid = grid;
		int w = grid.getGridW(), h = grid.getGridH();
		_SpritesPositions = new SpriteRenderer[w * h, CENTRE + 1];

		for (int y = 0; y < h; y++)
		{
			for (int x = 0; x < w; x++)
			{
				if (!isOnBoard(x, y))
					continue;

				Vector3 centre = Tile.getGraphicsPos3Static(x, y);
				SpriteRenderer bg = create(bgParent, "CellBG_" + x + "_" + y, centre);
				if (grid.getTile(x, y) is MultiTile)
					bg.color = DARK;
				_SpritesPositions[y * w + x, CENTRE] = bg;

				for (int d = 0; d < CENTRE; d++)
				{
					if (isOnBoard(x + DIR_X[d], y + DIR_Y[d]))
						continue;
					Vector3 edge = centre + new Vector3(DIR_X[d], DIR_Y[d], 0) * (TileBase.TILE_GRAPHIC_SIZE * 0.5f);
					_SpritesPositions[y * w + x, d] = create(bgParent, "CellBorder_" + x + "_" + y + "_" + d, edge);
				}
			}
		}
	}

	/// <summary>
	/// Gives the cells under a defeated multi-cell tile their normal colour back.
	/// </summary>
	public void normalizeBGTiles(MultiTile tile)
	{
		int w = _Grid.getGridW(), h = _Grid.getGridH();
		for (int y = tile.getY(); y < tile.getY() + tile.getH() && y < h; y++)
		{
			for (int x = tile.getX(); x < tile.getX() + tile.getW() && x < w; x++)
			{
				SpriteRenderer bg = _SpritesPositions[y * w + x, CENTRE];
				if (bg != null)
					bg.color = Color.white;
			}
		}
	}

	/// <summary>
	/// A cell is on the board unless it lies outside the grid or holds a tile without graphics
	/// (a hole or an out-of-bounds cell).
	/// </summary>
	bool isOnBoard(int x, int y)
	{
		if (x < 0 || y < 0 || x >= _Grid.getGridW() || y >= _Grid.getGridH())
			return false;
		TileBase t = _Grid.getTile(x, y);
		return t == null || !t.specialMatches(TileBase.SPECIAL_MASK_NO_GRAPHICS);
	}

	static SpriteRenderer create(Transform parent, string name, Vector3 localPos)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		go.transform.localPosition = localPos;
		go.transform.localScale = Vector3.one;
		return go.AddComponent<SpriteRenderer>();
	}
}
