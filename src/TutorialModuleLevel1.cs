/*
 * Leads the first level: a three-tile diagonal chain, the objective counter, a four-tile chain and
 * the TamburineObject, each gated by chain reports, turn changes, taps or OK. Objectives stay
 * hidden before step 3 and the score before step 5, and a level end finishes the tutorial from any
 * step.
 */
using UnityEngine;

public class TutorialModuleLevel1 : TutorialModule
{
	private GameObject _Obj2;

	/// <summary>
	/// _FirstChain has three tiles, matching the -3 chain report awaited at step 2, and
	/// _SecondChain has four, matching -4 at step 4.
	/// </summary>
	private Vector2[] _FirstChain = new Vector2[]{new Vector2(2, 2), new Vector2(3, 3), new Vector2(4, 4)};
	private Vector2[] _SecondChain = new Vector2[]{new Vector2(1, 2), new Vector2(2, 2), new Vector2(3, 1), new Vector2(4, 1)};
	
	public TutorialModuleLevel1(int level, int location)
		: base(level, location)
	{
		_Obj2 = GameObject.Find("ObjectiveCount2");
	}
	
	protected override void advance()
	{
		base.advance();
		
		switch(_Step)
		{
		case 1:
			GameObject.Find("UI Root").GetComponent<InGameView>().hideObjectives();
			
			disableTilesExcept(null);
			maskTiles(2, 2, 0, 0, 0, 1);
		break;
		
		case 2:
			maskTiles(2, 2, 0, 3, 3, 0);
			highlightChain(_FirstChain);
			
			showInstructor(TextManager.Instance.getText("TID_TUTORIAL_CONNECT"), 0, 1, false);

		break;
		
		case 3:
			hideInstructor(true);
			hideHighlights(0.0f);
			
			disableTilesExcept(null);

			GameObject.Find("UI Root").GetComponent<InGameView>().fadeInObjectives();
			
			Vector3 pos = _Obj2.transform.position;			
			// Rotates the mask by the z angle of the objective counter's parent so it follows that
			// panel's tilt.
			maskPosition(pos.x, pos.y, _Obj2.transform.parent.rotation.eulerAngles.z, 800, 300);

			pos.x += 0.06f;
			arrowHighlight(pos, 230, true);
			
			break;
		
		case 4:
			hideHighlights(0);
			disableTilesExcept(null);
			hideArrow();
			
			maskTiles(1, 1, 0, 4, 2, 0);
			highlightChain(_SecondChain);
		break;
		
		case 5:
			hideHighlights(0);
			disableTilesExcept(null);

			pos = GameObject.Find("TamburineObject").transform.position;
			maskPosition(pos.x, pos.y, 0, 500, 500);
			
			// The arrow sits 0.15 right of and 0.09 below the TamburineObject centre, while the
			// mask keeps the centre.
			pos.x += 0.15f;
			pos.y -= 0.09f;

			arrowHighlight(pos, 230, true);
		break;
		
		case 6:
			enableTiles();
			hideArrow();
			hideHighlights(0.3f);
			hideInstructor(false);
			
			saveAsCompleted();
			clean();
			
			break;			
		}
	}
	
	public override bool showScore()
	{
		return _Step > 4;
	}
	
	public override void okPressed()
	{
		if (_Step == 3 || _Step == 4 || _Step == 5)
		{
			advance();
		}
	}
	
	public override void screenTapped()
	{
		// Steps 3 and 5 pass on a tap only after more than 1.5 seconds in the step.
		if (_StepTime > 1.5f)
		{
			if (_Step == 3 || _Step == 5)
			{
				advance();
			}
		}
	}
	
	public override void reportTurnChange(int changedTo)
	{
		// Turn changes skip steps 3 and 5, which wait for a tap, OK or chain report instead.
		if (_Step != 3 && _Step != 5)
		{
			advance();
		}
	}
	
	public override void reportLevelEnd()
	{
		base.reportLevelEnd();
		
		hideHighlights(0.3f);
		hideInstructor(false);
		
		saveAsCompleted();
		clean();
	}
	
	public override int getMinimumChainLength()
	{
		return 0;
	}

	public override bool hideObjectives()
	{
		return _Step < 3;
	}

	public override void reportchainLength(int val)
	{
		if (_StepTime > 1.5f)
		{
			if (_Step == 3 || _Step == 5)
			{
				advance();
				return;
			}
		}
		if (_Step == 2 && val == -3)
		{
			advance();
		}
		else if (_Step == 4 && val == -4)
		{
			advance();
		}
	}
	
	public override string getMaskName()
	{
		switch (_Step)
		{
		case 2:
			return "Diagonal Three";
		
		case 3:
			return "One";
		
		case 4:
			return "semi_straight_long_01";
	
		case 5:
			return "One";
		}
		return base.getMaskName();		
	}
}
