using UnityEngine;
using System.Collections.Generic;
using com.valnoza.config.generated;

public class GridRectangular : GridBase
{
	const int UI_HEIGHT_TOP = 170;//reduced because mission was overlapping the grid.
	const int UI_HEIGHT_BOT = 200;

	public GridDraw _GridDraw;
	List<TotemTile> _Totems;

	public List<TotemTile> totems
	{
		get{return _Totems;}
	}

	/// <summary>
	/// populateToStart must run before GridDraw and scaleGrid, because scaleGrid reads _Tiles to
	/// size the board.
	/// </summary>
	public void init( int w , int h , Level level )
	{
		_GridHeight = h;
		_GridWidth = w;
		if(level == null)
			UnityEngine.Debug.LogError("Could not load level, GridRectangular");
		populateToStart( level );

		_GridDraw = new GridDraw( this , _BGParent.transform );
		scaleGrid();
	}


	//here we force the bg size as we set it at pre-prod 2 now we have ipad 3 and 5 :( ps: we should of had sprite roots from the start ...
	//calculating the size of the grid does not work as expected because of the bg. Let's overwrite it...	
	public void scaleGrid()
	{		
		//also tiles are 180 width, and 8 rows/cols 
		if( _Tiles != null && _Tiles.Length > 0)
		{
			// 186 per cell, so a board 8 cells high is 1488 units tall before scaling.
			_GridScreenHeight = 186 * _GridHeight;//added a couple to allow for border
			_GridScreenWidth = 186 * _GridWidth;
		}
		
		float w;//grid width
		float screenHeight;	//screen height
		float screenWidth;	//screen width
		float scale = 1674f;
		float scaleSC = 1488.0f;
		float startHeight = 0;
		
		screenWidth = ScreenSizer.DEV_RESOLUTION_W * ScreenSizer.widthScale;
		
		if( Screen.width > Screen.height )
		{//landscape like on ipads
			screenHeight = ScreenSizer.DEV_RESOLUTION_H;
			// In landscape the top and bottom UI bars are taken from the width, since they sit
			// beside the board.
			w 			 = screenWidth - UI_HEIGHT_TOP - UI_HEIGHT_BOT;

			// Landscape scales by height only. For example 1674 units of height gives scale 1.
			_GridParent.transform.localScale = _BGParent.transform.localScale = Vector3.one * (screenHeight / scale); 
		}
		else
		{
			// In portrait the UI bars take 370 units off the usable height.
			screenHeight = ScreenSizer.DEV_RESOLUTION_H - UI_HEIGHT_TOP - UI_HEIGHT_BOT;
			w = screenWidth;

			float heightRatio = screenHeight / scale;
			float widthRatio  = w / scaleSC;

			// The smaller ratio wins so the board fits both ways. Board and backgrounds share one
			// scale so they stay aligned.
			_GridParent.transform.localScale = _BGParent.transform.localScale = Vector3.one * Mathf.Min(widthRatio, heightRatio); 

			startHeight = 15;
		}



		//center it:
		float startX = -1 * _GridScreenWidth * _GridParent.transform.localScale.x * 0.5f;
		// localScale.x is used for the height too, which holds because the scale set above is
		// uniform. Example: 8 rows at scale 0.5 gives startY = -1488 * 0.5 * 0.5 = -372.
		float startY = -1 * _GridScreenHeight * _GridParent.transform.localScale.x * 0.5f;
		
		_GridParent.transform.localPosition = _BGParent.transform.localPosition = new Vector2( startX , startY + startHeight);
	}
	
	
	/// <summary>
	/// Tiles are stored row by row, so cell (x, y) is at index y * width + x.
	/// </summary>
	public SpriteRenderer getTileBG( int x , int y )
	{
		return _GridDraw._SpritesPositions[ y * _GridWidth + x, 8 ];
	}
	
	
	/// <summary>
	/// Fills _Tiles and _CellBGs from the level data, row by row. level.tiles must hold at least
	/// width * height entries, or the loop throws IndexOutOfRange.
	/// </summary>
	void populateToStart( Level level )
	{
		TilePool pool = TilePool.Instance;
		pool.setParent( _GridParent );
		_Totems = new List<TotemTile>();
		_Tiles = new TileBase[ _GridWidth * _GridHeight ];
		_CellBGs = new GridCellBG[ _GridWidth * _GridHeight ];
		int lx,ly;

		TileTypeDesc[] ttdesc= level.tiles;				
		
		if(ttdesc==null)
			throw new MissingReferenceException("Level With null tile data !!!!!!!!!!");
			
		Dictionary<int, int> objectives = level.objectives;
		for(int i = 0 ; i < _Tiles.Length ; i++ )
		{
			// A cell already filled when the loop reaches it is skipped.
			if( _Tiles[i] == null )
			{
				lx = i % _GridWidth;
				ly = i / _GridWidth;
				TileTypeDesc desc = ttdesc[i];
				GridCellBG bg = null;

				// The background is set before the tile so that every branch below can attach it
				// with setCurrentBG.
				if(desc.hasBG())
				{
					bg = pool.getBG();
					bg.reset();
					_CellBGs[i] = bg;
					bg.set( desc._CellBG , lx , ly , false );
				}
				
				// The background stays but _Tiles[i] is left null, so every lookup on this cell
				// returns null.
				if(desc._NoTile) continue; //no tile, only bg
				if(desc.willBeEmpty())
				{
					TileBase t = pool.getEmpty();
					_Tiles[i] = t;
					t.init( lx , ly , desc._ColorBits , desc._Special, desc._Healths );
					placeEmptyTile( t );
					t.setCurrentBG( bg );
				}
				else if((desc._Special & TileBase.SPECIAL_BITS_BOSS) == TileBase.SPECIAL_BITS_BOSS)
				{
					BossEntry boss = null;
					// A boss cell needs a boss objective in the level, otherwise loading fails
					// with an exception.
					if (objectives.ContainsKey(TileBase.SPECIAL_BITS_BOSS))
					{
						//use boss from level
						boss = Config.Instance.BossManager.FindById( level.multiTileID );
					}
					else
					{
						throw new System.MissingFieldException(" there was a boss tile in the level "+level.levelId+" but no boss in the objectives ");
					}

					BossTileGraphics graphics = UnityEngine.Object.Instantiate(GameModeAssets.get().bossPrefab) as BossTileGraphics;
					graphics.name="Boss";
					graphics.transform.parent = _GridParent;

					BossTile bt = new BossTile( boss, graphics );
					bt.init(lx,ly);
					placeTile(bt);
					bt.setCurrentBG( bg );
					bt.updateGraphics(true);
				}
				else if((desc._Special & TileBase.SPECIAL_BITS_SUPER_GRUMPY) == TileBase.SPECIAL_BITS_SUPER_GRUMPY)
				{
					GrumpyBattleEntry grumpy = null;
					if (objectives.ContainsKey(TileBase.SPECIAL_BITS_SUPER_GRUMPY))
					{
						//use grumpy from level
						grumpy = Config.Instance.GrumpyBattleManager.FindById( level.multiTileID ); 
					}
					else
					{
						throw new System.MissingFieldException(" there was a super grumpy tile in the level "+level.levelId+" but no super grumpy in the objectives ");
					}
					
					SuperGrumpyTileGraphics graphics = UnityEngine.Object.Instantiate(GameModeAssets.get().superGrumpyPrefab) as SuperGrumpyTileGraphics;
					graphics.name="Boss";
					graphics.transform.parent = _GridParent;
					
					SuperGrumpyTile bt = new SuperGrumpyTile( grumpy, graphics );
					bt.init(lx,ly);
					placeTile(bt);
					bt.setCurrentBG( bg );
					bt.updateGraphics(true);
				}
				else if((desc._Special & TileBase.SPECIAL_BITS_TOTEM) == TileBase.SPECIAL_BITS_TOTEM)
				{
					TotemTileGraphics tg = UnityEngine.Object.Instantiate(GameModeAssets.get().totemPrefab) as TotemTileGraphics;
					tg.name="Totem";
					tg.transform.parent = _GridParent;

					TotemTile tt= new TotemTile(tg);
					tt.init(lx,ly, desc._ColorBits, desc._Special, null);
					placeTile( tt );
					tt.setCurrentBG( bg );
					tt.updateGraphics(true);
					// Totems are also kept in their own list so they can be found without scanning
					// the grid.
					_Totems.Add(tt);

				}
				else 
				{
					Tile t = pool.get();
					_Tiles[i] = t;
					t.init( lx , ly , desc._ColorBits , desc._Special , desc._Healths );
					placeTile( t );
					t.setCurrentBG( bg );
					t.updateGraphics(true);
				}
			}
		}
	}
	
	//convenient system to force bg type , can be used both to setup a level or dynamically triggered
	public bool setBGType( int type , int x , int y , bool temporary )
	{
		int index = x + y * _GridWidth;
		GridCellBG cell = null;
		if(_CellBGs[ index ] == null)
		{
			cell = TilePool.Instance.getBG();
			_CellBGs[ index ] = cell;
			cell.setParent( _GridParent );
			cell.set( type, x , y , temporary );
			return true;
		}
		
		cell = _CellBGs[ index ];
		if(cell.type == 0)
		{
			cell.setParent( _GridParent );
			cell.set( type, x , y , temporary ); //note bg become temporary , in this case will register the y col as special, thus prevent end game check to complete if match of 3 is on this line
			return true;
		}
		return false;
	}
	
	/**
	 * Custom function to mark tile that needs to tale dmg from explosion
	 */
	public List<Tile> getAdjacentDamaged(int x, int y , bool damageChorusTiles)
	{
		List<Tile> ret = null; 
		Tile adj = tryGetAdjacent( getUp( x,y ) , damageChorusTiles);
		if( adj != null )
		{
			ret = new List<Tile>();
			ret.Add( adj );
		}
		
		adj = tryGetAdjacent( getDown( x,y ) , damageChorusTiles);
		if( adj != null )
		{
			if(ret == null)
				ret = new List<Tile>();
			ret.Add( adj );
		}
		
		adj = tryGetAdjacent( getLeft( x,y ) , damageChorusTiles);
		if( adj != null )
		{
			if(ret == null)
				ret = new List<Tile>();
			ret.Add( adj );
		}
		
		adj = tryGetAdjacent( getRight( x,y ) , damageChorusTiles);
		if( adj != null )
		{
			if(ret == null)
				ret = new List<Tile>();
			ret.Add( adj );
		}
		
		return ret;
	}
	
	//A few memory ops saved for the simplified version that just flags.
	public void markAdjacentDamaged(int x, int y , bool damageChorusTiles)
	{
		tryMarkAdjacent( getUp( x,y), damageChorusTiles ); 
		tryMarkAdjacent( getDown( x,y ), damageChorusTiles);
		tryMarkAdjacent( getLeft( x,y ), damageChorusTiles );
		tryMarkAdjacent( getRight( x,y ), damageChorusTiles);
	}
	
	/// <summary>
	/// A tile qualifies if it is a Tile, is not in the chain, has not been hit already, and takes
	/// adjacent damage. Tiles affected by chorus count only when damageChorusTiles is true.
	/// </summary>
	Tile tryGetAdjacent( TileBase t, bool damageChorusTiles )
	{
		if( t != null && t is Tile && !t.InChain && !t.tookAdjDamage )
		{
			if(t.affectedByChorusAmount == 0 || damageChorusTiles)
			{
				if(t.specialMatches( TileBase.SPECIAL_MASK_TAKES_ADJACENT_DMG ))
				{
					// Setting the flag here means a second explosion next to the same tile skips
					// it, so a tile is damaged once per pass.
					t.tookAdjDamage = true; //optim: we set the flag right away to avoid an additional call for certain cases
					return t as Tile;
				}
			}
		}
		return null;
	}
	
	void tryMarkAdjacent( TileBase t, bool damageChorusTiles )
	{
		if( t != null && t is Tile && !t.InChain && !t.tookAdjDamage )
		{
			if(t.affectedByChorusAmount == 0 || damageChorusTiles)
			{
				if(t.specialMatches( TileBase.SPECIAL_MASK_TAKES_ADJACENT_DMG ))
				{
					t.tookAdjDamage = true; //optim: we set the flag right away to avoid an additional call for certain cases
				}
			}
		}
		return;
	}
	
	/********************************
	 * FX Grid EXPLOSION BLINK
	 * 
	 * We need a way to fetch proper tile at any given time,
	 * We also need to kegt track the order of the chain.
	 * And even drop and swap, with the added release of the currently handled tile, so that chain will start with the proper tile..
	 * 
	 * we'll use a list to keep track, and like drag and drop, will have to swap inside it..
	 *********************************/
	public bool isNeighbour( TileBase a , TileBase b)
	{
		if((a is MultiTile) || (b is MultiTile))
		{
			//we do a collision check on a bigger area so that overlapping of multi tile is like overlapping of a normal tile
			float ay = a.getY() - 0.1f;
			float by = b.getY() - 0.1f;
			float ay2 = ay + a.getH() + 0.2f;
			float by2 = by + b.getH() + 0.2f;

			float ax = a.getX() - 0.1f;
			float bx = b.getX() - 0.1f;
			float ax2 = ax + a.getW() + 0.2f;
			float bx2 = bx + b.getW() + 0.2f;

			bool overlap = ! ( bx > ax2 || bx2 < ax || by2 < ay || by > ay2 );
			return overlap;
		}
		else
		{
			//old way: only handles 1 cell big tiles.
			int xdif = a.getX() - b.getX();
			int ydif = a.getY() - b.getY();			
			// A squared distance of 2 or less accepts the 8 surrounding cells. It also accepts the
			// same cell, which gives 0.
			return xdif * xdif + ydif * ydif <= 2;
		}
	}
	
	#region TILES RELATED
	
	
	/// <summary>
	/// Throws when out of range, while getTile returns null. Callers that may pass edge cells use
	/// getTile.
	/// </summary>
	public override int getIndex( int x , int y )
	{
		if( x >= _GridWidth || y >= _GridHeight || x < 0 || y < 0 )
			throw new System.ArgumentOutOfRangeException( "trying to get index of cell [" + x + "," + y + "] in a " + _GridWidth + " by " + _GridHeight + " grid" );
		
		return y * _GridWidth + x;
	}
	
	public override TileBase getTile( int x , int y )
	{
		if( x < 0 || y < 0 || x >= _GridWidth || y >= _GridHeight )
			return null;
		
		return _Tiles[ y * _GridWidth + x ];
	}
	
	public override TileBase getTile( GridPos pos )
	{
		if( pos.x < 0 || pos.y < 0 || pos.x >= _GridWidth || pos.y >= _GridHeight )
			return null;
		
		return _Tiles[ pos.y * _GridWidth + pos.x ];
	}
	
	public override GridCellBG getCellBG( int x , int y )
	{
		if( x < 0 || y < 0 || x >= _GridWidth || y >= _GridHeight )
			return null;
		
		return _CellBGs[ y * _GridWidth + x ];
	}
	
	public Tile getNonEmptyTile( int x , int y )
	{
		if( x < 0 || y < 0 || x >= _GridWidth || y >= _GridHeight )
			return null;
		
		TileBase t = _Tiles[ y * _GridWidth + x ];
		if(t is Tile) return t as Tile;
		return null;
	}
	
	//will return the tile IF it wants to be touched, and IF the over position is in the range of the body
	public Tile getTouchTile( int x , int y , float overx , float overy )
	{
		if( x < 0 || y < 0 || x >= _GridWidth || y >= _GridHeight )
			return null;
		TileBase t = _Tiles[ y * _GridWidth + x ];
		//main work here is filtering types
		if(t == null)
			return null;
		
		// Returns the tile only when it accepts touch and the point lies inside its body. "as
		// Tile" gives null for other TileBase kinds.
		if(t.wantsToBeTouched && t.isInside( overx , overy ))
			return t as Tile;
		
		return null;
	}
	
	public TileBase getDown( TileBase go )
	{
		if(go != null)
			return getDown( go.getX() , go.getY() );
		return null;
	}
	
	
	public TileBase getUp( TileBase go )
	{
		if(go != null)
			return getUp( go.getX() , go.getY() );
		return null;
	}
	
	public TileBase getLeft( TileBase go )
	{
		if(go != null)
			return getLeft( go.getX() , go.getY() );
		return null;
	}
	
	public TileBase getRight( TileBase go )
	{
		if(go != null)
			return getRight( go.getX() , go.getY() );
		return null;
	}
	
	public Tile getTileDown( TileBase go )
	{
		if(go != null)
		{
			TileBase tt = getDown( go.getX() , go.getY() );
			if( tt is Tile )
				return tt as Tile;
			return null;
		}
		return null;
	}

	
	public Tile getTileUp( TileBase go )
	{
		if(go != null)
		{
			TileBase tt = getUp( go.getX() , go.getY() );
			if( tt is Tile )
				return tt as Tile;
			return null;
		}
		return null;
	}
	
	public Tile getTileLeft( TileBase go )
	{
		if(go != null)
		{
			TileBase tt = getLeft( go.getX() , go.getY() );
			if( tt is Tile )
				return tt as Tile;
			return null;
		}
		return null;
	}
	
	public Tile getTileRight( TileBase go )
	{
		if(go != null)
		{
			TileBase tt = getRight( go.getX() , go.getY() );
			if( tt is Tile )
				return tt as Tile;
			return null;
		}
		return null;
	}
	
	/// <summary>
	/// Down is y - 1, so row 0 is the bottom. The edge checks keep getIndex from throwing.
	/// </summary>
	public TileBase getDown( int x , int y )
	{
		if( y > 0 )
			return _Tiles[getIndex(  x , y - 1 ) ];
		
		return null;
	}
	
	public TileBase getUp( int x , int y )
	{
		if( y < _GridHeight - 1 )
			return _Tiles[getIndex(  x , y + 1 ) ];
		
		return null;
	}
	
	public TileBase getLeft( int x , int y )
	{
		if( x > 0 )
			return _Tiles[getIndex( x - 1 , y ) ];
		
		return null;
	}
	
	
	public TileBase getRight( int x , int y )
	{
		if( x < _GridWidth - 1 )
			return _Tiles[ getIndex( x + 1 , y ) ];
		
		return null;
	}

	public override TileBase[] getConnected( Tile go )
	{
		TileBase[] array = new TileBase[4];
		array[ 0 ]	   = getUp( go );
		// The order is fixed as up, right, down, left, and callers may rely on these indexes.
		array[ 1 ]	   = getRight( go ); //note we start at UP as we need the adjacent here.. ( for 'all down' optim )
		array[ 2 ]	   = getDown( go );
		array[ 3 ]	   = getLeft( go );
		return array;
	}

	/// <summary>
	/// Stops at the first tile that has a chain, so it finds out whether any hint exists without
	/// building them all.
	/// </summary>
	public bool tryGet3Chain()
	{
		List<Tile> tiles = getAllConnectableTiles(true);
		for (int i = 0, l = tiles.Count; i < l; i++)
		{
			if(getChain(tiles[i]) != null)
				return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Builds every possible chain, then picks one at random. Returns null when the board has no
	/// move.
	/// </summary>
	public List<Tile> getRandom3Chain()
	{
		List<List<Tile>> chains = new List<List<Tile>>();
		List<Tile> tiles = getAllConnectableTiles(true);
		for (int i = 0, l = tiles.Count; i < l; i++)
		{
			Tile t = tiles[i];
			List<Tile> chain = getChain(t);
			if(chain != null)
				chains.Add(chain);
		}

		if(chains.Count == 0)
			return null;

		return chains[UnityEngine.Random.Range(0, chains.Count)];
	}

	/// <summary>
	/// Looks at all 8 neighbours, diagonals included. Needs at least 2 matching ones, and the
	/// result puts center at index 1 so the order is neighbour, center, neighbour.
	/// </summary>
	List<Tile> getChain(Tile center)
	{
		List<Tile> adjacents = new List<Tile>();
		if(center is MultiTile)
			return null;

		int x = center.getX();
		int y = center.getY();
		
		Tile adj;
		if( ( adj = getNonEmptyTile( x - 1 , y ) ) != null && !(adj is MultiTile) && adj.matches( center ) ) 
			adjacents.Add( adj );
		if( ( adj = getNonEmptyTile( x , y - 1 ) ) != null && !(adj is MultiTile) && adj.matches( center ) ) 
			adjacents.Add( adj );
		if( ( adj = getNonEmptyTile( x + 1 , y ) ) != null && !(adj is MultiTile) && adj.matches( center ) ) 
			adjacents.Add( adj );
		if( ( adj = getNonEmptyTile( x , y + 1 ) ) != null && !(adj is MultiTile) && adj.matches( center ) ) 
			adjacents.Add( adj );

		if( ( adj = getNonEmptyTile( x - 1 , y - 1 ) ) != null && !(adj is MultiTile) && adj.matches( center ) ) 
			adjacents.Add( adj );
		if( ( adj = getNonEmptyTile( x + 1 , y + 1 ) ) != null && !(adj is MultiTile) && adj.matches( center ) ) 
			adjacents.Add( adj );
		if( ( adj = getNonEmptyTile( x + 1 , y - 1 ) ) != null && !(adj is MultiTile) && adj.matches( center ) ) 
			adjacents.Add( adj );
		if( ( adj = getNonEmptyTile( x - 1 , y + 1 ) ) != null && !(adj is MultiTile) && adj.matches( center ) ) 
			adjacents.Add( adj );

		if(adjacents.Count < 2)
			return null;

		

		if(center.getSpecialBits() == TileBase.SPECIAL_BITS_HAPPEE)
		{
			//happee could comp with 2 of his same color or be cool with a happee match
			int testBits = 0;
			bool matchOK = false;
			int colorCount = adjacents.Count;
			int currentColorBits = 0;
			// Scans from the end for two neighbours sharing a color bit. Example: bits 01, 10, 01
			// give 01, then 10, then 01 matching the collected 11, so the color is 01.
			while(--colorCount >= 0)
			{
				currentColorBits = adjacents[colorCount].getColorBits();
				if((testBits & currentColorBits) > 0)
				{
					matchOK = true;
					break;
				}

				testBits |= currentColorBits;
			}

			if(!matchOK)
				return null;

			//make sure we return a valid happee + match of the same color as the matched tile pair
			colorCount = 0;
			// Keeps only the neighbours that share the found color. This can leave more than two.
			while(colorCount < adjacents.Count)
			{
				if((adjacents[colorCount].getColorBits() & currentColorBits) > 0)
				{
					//keeps color count in check, we're just cleaning happy happees
					colorCount++;
				}
				else
				{
					//remove tiles that are not the Happee's match
					adjacents.RemoveAt(colorCount);
				}
			}
			
			adjacents.Insert(1, center);
			return adjacents;
		}
		else
		{
			// Drops neighbours at random until two remain, so the same board can give different
			// hints.
			while(adjacents.Count > 2)
			{
				adjacents.RemoveAt(Random.Range(0, adjacents.Count));
			}
			
			adjacents.Insert(1, center);
			return adjacents;
		}
	}
	
	public override List<Tile> getConnectedTight( Tile go ) //remove corners
	{
		List<Tile> results = new List<Tile>();
		
		Tile tile;
		
		tile = getTileUp( go );
		if(tile != null)results.Add( tile );
		
		tile = getTileDown( go );
		if(tile != null)results.Add( tile );
		
		tile = getTileLeft( go );
		if(tile != null)results.Add( tile );
		
		tile = getTileRight( go );
		if(tile != null)results.Add( tile );
		
		return results;
	}
	
	public List<Tile> getConnectedTight( Tile go , int filterOutMask  )
	{
		List<Tile> results = new List<Tile>();
		
		Tile tile;
		
		tile = getTileUp( go );
		if(tile != null)
		{
			// A mask of 0 keeps every neighbour. Otherwise any shared special bit drops the tile.
			if( filterOutMask == 0 || (filterOutMask & tile.getSpecialBits()) == 0 )
				results.Add( tile );
		}
		
		tile = getTileDown( go );
		if(tile != null)
		{
			if( filterOutMask == 0 || (filterOutMask & tile.getSpecialBits()) == 0 )
				results.Add( tile );
		}
		
		tile = getTileLeft( go );
		if(tile != null)
		{
			if( filterOutMask == 0 || (filterOutMask & tile.getSpecialBits()) == 0 )
				results.Add( tile );
		}
		
		tile = getTileRight( go );
		if(tile != null)
		{
			if( filterOutMask == 0 || (filterOutMask & tile.getSpecialBits()) == 0 )
				results.Add( tile );
		}
		
		return results;
	}

	public List<Tile> getConnectedTight( Tile go , int filterOutMask, int filterOutBGMask )
	{
		List<Tile> results = new List<Tile>();
		
		Tile tile;
		
		tile = getTileUp( go );
		if(tile != null)
		{
			// The background mask is applied only when filterOutMask is non-zero.
			if( filterOutMask == 0 || ((filterOutMask & tile.getSpecialBits()) == 0 && ((filterOutBGMask & tile.getCurrentBGType()) == 0)))
				results.Add( tile );
		}
		
		tile = getTileDown( go );
		if(tile != null)
		{
			if( filterOutMask == 0 || ((filterOutMask & tile.getSpecialBits()) == 0 && ((filterOutBGMask & tile.getCurrentBGType()) == 0)))
				results.Add( tile );
		}
		
		tile = getTileLeft( go );
		if(tile != null)
		{
			if( filterOutMask == 0 || ((filterOutMask & tile.getSpecialBits()) == 0 && ((filterOutBGMask & tile.getCurrentBGType()) == 0)))
				results.Add( tile );
		}
		
		tile = getTileRight( go );
		if(tile != null)
		{
			if( filterOutMask == 0 || ((filterOutMask & tile.getSpecialBits()) == 0 && ((filterOutBGMask & tile.getCurrentBGType()) == 0)))
				results.Add( tile );
		}
		
		return results;
	}

	/// <summary>
	/// Uses 8 neighbours, corners included. Tiles whose specials match the no-shuffle mask are left
	/// out.
	/// </summary>
	public List<Tile> getTightShufflableNeighbors( Tile go )
	{
		List<Tile> adjacents = new List<Tile>();
		int x = go.getX();
		int y = go.getY();
		Tile adj;
		if( ( adj = getNonEmptyTile( x - 1 , y ) ) != null && !adj.specialMatches(TileBase.SPECIAL_MASK_NO_SHUFFLE) ) 
			adjacents.Add( adj );
		if( ( adj = getNonEmptyTile( x , y - 1 ) ) != null && !adj.specialMatches(TileBase.SPECIAL_MASK_NO_SHUFFLE) ) 
			adjacents.Add( adj );
		if( ( adj = getNonEmptyTile( x + 1 , y ) ) != null && !adj.specialMatches(TileBase.SPECIAL_MASK_NO_SHUFFLE) ) 
			adjacents.Add( adj );
		if( ( adj = getNonEmptyTile( x , y + 1 ) ) != null && !adj.specialMatches(TileBase.SPECIAL_MASK_NO_SHUFFLE) ) 
			adjacents.Add( adj );
		//also get corners:
		if( ( adj = getNonEmptyTile( x - 1 , y - 1 ) ) != null && !adj.specialMatches(TileBase.SPECIAL_MASK_NO_SHUFFLE) ) 
			adjacents.Add( adj );
		if( ( adj = getNonEmptyTile( x + 1 , y + 1 ) ) != null && !adj.specialMatches(TileBase.SPECIAL_MASK_NO_SHUFFLE) ) 
			adjacents.Add( adj );
		if( ( adj = getNonEmptyTile( x + 1 , y - 1 ) ) != null && !adj.specialMatches(TileBase.SPECIAL_MASK_NO_SHUFFLE) ) 
			adjacents.Add( adj );
		if( ( adj = getNonEmptyTile( x - 1 , y + 1 ) ) != null && !adj.specialMatches(TileBase.SPECIAL_MASK_NO_SHUFFLE) ) 
			adjacents.Add( adj );
		
		return adjacents;
	}

	
	public List<Tile> getAllNormalTiles( bool includeSuper = true) //removes those with blockers
	{
		List<Tile> results = new List<Tile>();
		TileBase[] t = getTiles();
		foreach(TileBase tile in t)
		{
			if(tile != null)
			{
				// Only tiles with no special bits at all count as normal.
				if(tile is Tile && tile.getSpecialBits() == 0 ) //only normal tiles
				{
					Tile tt = tile as Tile;
					if(includeSuper || !tt.super)
						results.Add( tile as Tile );
				}
			}
		}
		return results;
	}
	
	//bosses and ice cubes are not a match 3 thing,part of the completion conditions
	public List<Tile> getAllConnectableTiles( bool includeSuper = true) //remove some types
	{
		List<Tile> results = new List<Tile>();
		TileBase[] t = getTiles();
		foreach(TileBase tile in t)
		{
			if(tile != null)
			{
				// Unlike getAllNormalTiles, specials are allowed here unless they hit the
				// cant-chain mask.
				if(tile is Tile && (tile.getSpecialBits() & TileBase.SPECIAL_MASK_CANT_CHAIN) == 0 ) //only normal tiles
				{
					Tile tt = tile as Tile;
					if(includeSuper || !tt.super)
						results.Add( tile as Tile );
				}
			}
		}
		return results;
	}

	public List<Tile> getAllNonEmptyTiles()//include tiles with blockers
	{
		List<Tile> results = new List<Tile>();
		TileBase[] t = getTiles();
		int i = 0;
		for( ; i < t.Length ; ++i )
		{
			if(t[i] != null && t[i] is Tile)
				results.Add( t[i] as Tile );
		}
		return results;
	}
	public List<Tile> getAllNonEmptyTilesThatMatch(int colorAndSpecialMask)
	{
		List<Tile> results = new List<Tile>();
		TileBase[] t = getTiles();
		for(int i = 0; i < t.Length; i++ )
		{
			if(t[i] is Tile)
			{
				Tile tile = t[i] as Tile;
				if(tile != null)
				{
					if((tile.getAllBits() & colorAndSpecialMask) != 0)
						results.Add( tile );
				}
			}
		}
		return results;
	}

	public List<Tile> getAllNonEmptyTilesExclude(int colorAndSpecialMask)
	{
		List<Tile> results = new List<Tile>();
		TileBase[] t = getTiles();
		for(int i = 0; i < t.Length; i++ )
		{
			if(t[i] is Tile)
			{
				Tile tile = t[i] as Tile;
				if(tile != null)
				{
					if((tile.getAllBits() & colorAndSpecialMask) == 0)
						results.Add( tile );
				}
			}
		}
		return results;
	}

	//helper function to for example add adjacent totems to a chain.
	public bool isInside(GridPos pos)
	{
		return ( pos.x >= 0 && pos.y >= 0 && pos.x < _GridWidth && pos.y < _GridHeight );
	}
	#endregion
}
