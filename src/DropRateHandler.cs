/*
 * Turns a level's weighted drop rates into a flat lookup array for picking random tile types and
 * colors. generateTileInitProbs must run first. It copies the level rates, shifts objective tile
 * weights by tuning percentages when play should be harder or easier, and fills the array with
 * each key repeated by its weight. The random getters index that array, and initTileByPercentage
 * uses them to reinitialize a tile in place.
 */
using UnityEngine;
using System.Collections.Generic;
using com.valnoza.config.generated;

public class DropRateHandler
{
	private DropRatesEntry _Entry;
	private int[] _TileInitProbs;
	
	private int _LastDifficultyFlag = 0;
	
	/// <summary>
	/// Read from the first tuning entry when the handler is created.
	/// </summary>
	private int _ObjectiveDecrease = Config.Instance.TuningManager.All[0].DifficultyDecreasePct;
	private int _ObjectiveIncrease = Config.Instance.TuningManager.All[0].DifficultyIncreasePct;
	
	private Dictionary<int, int> _ColorProbabilities;
	private Dictionary<int, int> _AllProbabilities;
	private Dictionary<int, int> _TempDropratesFromLevelInfo;
	private int _AllProbabilitySum;
	private int _ColorsProbabilitySum;

	private int _ObjectiveBits = 1;
	

	public DropRateHandler( Dictionary<int, int> dropRates, int objectiveBits )
	{
		_TempDropratesFromLevelInfo = dropRates;
		_ObjectiveBits = objectiveBits;
	}
	
	private int getDifficultyFlag( bool harder, bool easier )
	{
		// Harder sets bit 1 and easier sets bit 2, so each combination maps to a distinct value
		// from 0 to 3.
		return ( harder ? 0x0001 : 0 ) | ( easier ? 0x0002 : 0 );
	}
	
	
	public void generateTileInitProbs( bool harder, bool easier )
	{
		int currentDifficulty = getDifficultyFlag( harder, easier );
		
		bool forceRegen = _LastDifficultyFlag != currentDifficulty;
		_LastDifficultyFlag = currentDifficulty;
		
		// Rebuilding happens only on the first call or when the harder/easier combination changes.
		if( forceRegen == false && _AllProbabilities != null )
			return;
	
		generateInitialRates();
		
		_ColorsProbabilitySum = 0;
		_AllProbabilitySum = 0;
		
		// Copying the keys lets the loop write adjusted weights back without enumerating the
		// dictionary it changes.
		List<int>allProbKeys = new List<int>(_AllProbabilities.Keys);
		foreach( int k in allProbKeys )
		{
			int i = _AllProbabilities[k];
			
			if( ( k & _ObjectiveBits ) > 0 )
			{
				// Both flags may apply together, and a decrease never takes a weight below 0. A
				// weight of 10 with decrease 4 and increase 6 ends at 12.
				if( harder  )
				{
					i = Mathf.Max( i - _ObjectiveDecrease, 0 );
				}
				if( easier  )
				{
					i  = i + _ObjectiveIncrease;
				}
				_AllProbabilities[ k ] = i;
				_ColorProbabilities[ k ] = i;
			}
			
			if( (k & TileBase.COLOR_ALL) != 0 )
			{
				_ColorsProbabilitySum += i;
			}
			_AllProbabilitySum += i;
		}
		
		
		if( _TileInitProbs == null || _TileInitProbs.Length != _AllProbabilitySum )
			_TileInitProbs = new int[ _AllProbabilitySum ];
		
		int existingTileTypeCount = 0;
		foreach( KeyValuePair<int,int> k in _AllProbabilities )
		{
			int j = 0;
			// Each key fills as many slots as its weight, in dictionary order. Weights {A:2, B:3}
			// give [A, A, B, B, B], so a uniform index picks B three times in five.
			while( j++ < k.Value )
			{
				_TileInitProbs[existingTileTypeCount++] = k.Key;
			}
		}
		
		if( existingTileTypeCount < _TileInitProbs.Length )
		{
			Debug.LogError(" not enough tile types to fill propability array ?!?!");
		}
	}
	
	private void generateInitialRates()
	{
		if (_AllProbabilities == null)
		{
			_AllProbabilities = new Dictionary<int, int>();
			_ColorProbabilities = new Dictionary<int, int>();
		}
		else
		{
			_AllProbabilities.Clear();
			_ColorProbabilities.Clear();
		}
		
		// The source keys are unique, so Add never meets a duplicate here.
		foreach( KeyValuePair<int,int> i in _TempDropratesFromLevelInfo )
		{
			_AllProbabilities.Add( i.Key, i.Value );
			//if color
			if( i.Key <= TileBase.COLOR_BITS_LAST )
			{
				_ColorProbabilities.Add( i.Key,  i.Value );
			}
		}
	}
	
	public int getRandomTileColorFromDroprates()
	{
		// Draws only from the first _ColorsProbabilitySum slots of the array built by
		// generateTileInitProbs.
		int r = UnityEngine.Random.Range( 0, _ColorsProbabilitySum );
		return _TileInitProbs[r];
	}
	
	
	public int getRandomTileTypeFromDroprates()
	{
		int r = UnityEngine.Random.Range( 0, _AllProbabilitySum );
		return _TileInitProbs[r];
	}
	
	public void initTileByPercentage(  Tile t )
	{
		int tileType = getRandomTileTypeFromDroprates() ;
		int color = getRandomTileColorFromDroprates();
		

		// The drawn color is always kept. The type survives only as a special without color bits
		// that GameScoreManager allows to spawn; otherwise it becomes 0.
		if( ( tileType & TileBase.COLOR_ALL ) == 0 )
		{
			if( !GameScoreManager.shouldRandomSpawnSpecial( tileType ) )
			{
					tileType = 0;
			}
		}
		else
		{
			tileType = 0;
		}
		
		t.init( t.getX(), t.getY(), color, tileType, null );
	}
	
	public Dictionary<int, int> tileInitProbsByColor
	{
		get
		{
			return _ColorProbabilities;
		}
	}
	
	public static string debugProbs( Dictionary<int, int> d )
	{
		TileColorsManager tcm = Config.Instance.TileColorsManager;
		System.Text.StringBuilder result = new System.Text.StringBuilder();
		foreach( KeyValuePair<int, int> pair in d )
		{
			string name = tcm.FindByBits( pair.Key ).Id;
			result.Append( name ).Append(":").Append( pair.Value ).Append(", " );
		}
		
		string r = result.ToString();
		// Trims any trailing commas and spaces, removing the separator after the last pair.
		r = r.TrimEnd( new char[]{ ',', ' ' } );
		
		return r;
	}
}
