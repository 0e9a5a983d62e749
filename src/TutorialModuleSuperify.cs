/*
 * Two-step tutorial. setCustomSpot at step 0 stores the spot and advances; step 1 masks the single
 * tile there, shows the instructor text and pauses the game. Pressing OK more than 1.5 s into step
 * 1 moves to step 2, which hides highlights and the instructor and saves the tutorial as
 * completed; it doesn't repeat.
 */
using UnityEngine;

class TutorialModuleSuperify : TutorialModule
{
    public TutorialModuleSuperify(int level, int location) : base(level, location)
    {
        
    }

    protected override void advance()
    {
        base.advance();

        switch (_Step)
        {
            case 1:
                maskTiles(_CustomSpot.x, _CustomSpot.y, 0f, 1, 1, 0f);
                showInstructor(TextManager.Instance.getText("TID_TUTORIAL_SUPERIFY_1"), 0, 1, true);
                break;
                
            case 2:
                hideHighlights(0.3f);
                hideInstructor(false);
                
                saveAsCompleted();
                break;

            default:
                return;
        }
    }

    public override bool pauseGame(int state)
    {
        return (_Step == 1);    
    }

    public override void okPressed()
    {
        if (_StepTime > 1.5f)
        {
            advance();
        }
    }

    protected override bool isRepeating()
    {
        return false;
    }

    public override string getMaskName()
    {
        return "One";
    }
    
    public override void setCustomSpot(GridPos pos)
    {
        // Only the first spot is taken; later calls are ignored once the step has moved on.
        if (_Step == 0)
        {
            _CustomSpot = pos;
            advance();
        }
    }
}
