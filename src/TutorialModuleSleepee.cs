/*
 * Guides two straight three-tile chains in turn, advancing on every turn change and saving at step
 * 4; a negative chain report only hides the finger.
 */
using UnityEngine;

internal class TutorialModuleSleepee : TutorialModule
{
	/// <summary>
	/// _FirstChain runs left from (2,5) to (0,5) and _SecondChain right from (3,4) to (5,4), each
	/// matching the minimum chain length of 3.
	/// </summary>
	private Vector2[] _FirstChain = new Vector2[]{new Vector2(2, 5), new Vector2(1, 5), new Vector2(0, 5)};
	private Vector2[] _SecondChain = new Vector2[]{new Vector2(3, 4), new Vector2(4, 4), new Vector2(5, 4)};
	
	public TutorialModuleSleepee(int level, int location)
		: base(level, location)
	{
	}
	
	protected override void advance()
	{
		base.advance();
		
		switch(_Step)
		{
		case 1:
			disableTilesExcept(null);
			maskTiles(0, 0, 0, 0, 0, 1);
		break;
		
		case 2:
			maskTiles(0, 5, 0, 3, 1, 0);
			highlightChain(_FirstChain);
		break;

		case 3:
			maskTiles(3, 4, 0, 3, 1, 0);
			highlightChain(_SecondChain);

		break;
		
		case 4:
			hideHighlights(0.1f);
			
			saveAsCompleted();
			break;
		}
	}
	
	public override void reportTurnChange(int changedTo)
	{
		advance();
	}
	
	public override int getMinimumChainLength()
	{
		return 3;
	}
	
	public override void reportchainLength(int val)
	{
		if (val < 0)
			hideFinger();
	}

	public override string getMaskName()
	{
		return "Straight Three";
	}
}
