/*
 * Seven-step tutorial for the magicDustTriangle booster. It masks the board, highlights
 * BoosterButton4 with text, points an arrow at MiddleButton, then arrows the booster button again,
 * and finally releases the tiles, shows closing text and saves completion. handleButton swallows
 * Play at step 0, every magicDustTriangle press and UseConsumable at step 6; any other action goes
 * to the base. A booster press hides the text at step 2 and advances at step 5. Only this
 * consumable is allowed, and at steps 4 to 7 one is reported in stock.
 */
using UnityEngine;

public class TutorialModuleTriangle : TutorialModuleConsuBase
{
    public TutorialModuleTriangle(int level, int location) : base(level, location)
    {

    }

    protected override void advance()
    {
        base.advance();

        switch (_Step)
        {
            case 1:
                disableTilesExcept(null);
                // Step 1 disables all tiles and applies a full-board mask, so the player can't
                // play while the booster is introduced.
                maskTiles(0, 0, 0, 0, 0, 1);
                break;

            case 2:
                Vector3 center = GameObject.Find("BoosterButton4").transform.position;
                maskPosition(center.x, center.y, 0f, 300, 300);
                showInstructor(TextManager.Instance.getText("TID_TUTORIAL_CONSUMABLE_4_1"), 2, 1, false);
                break;

            case 3:
                hideHighlights(0f);
                center = GameObject.Find("MiddleButton").transform.position;
                maskPosition(center.x, center.y, 0f, 800, 300);
                arrowHighlight(center, 0, true);
                break;

            case 4:
                disableTilesExcept(null);
                
                hideArrow();
                hideHighlights(0f);
                maskTiles(0, 0, 0, 0, 0, 1);
                break;

            case 5:
                disableTilesExcept(null);

                center = GameObject.Find("BoosterButton4").transform.position;
                maskPosition(center.x, center.y, 0f, 300, 300);
                
                // Moves the arrow slightly left of the button's center.
                center.x -= 0.05f;
                
                arrowHighlight(center, 45f, false);
                break;

            case 6:
                hideArrow();
                
                enableTiles();
                hideHighlights(0.1f);
                showInstructor(TextManager.Instance.getText("TID_TUTORIAL_CONSUMABLE_4_2"), 2, 1, false);
                break;

            case 7:
                hideInstructor(false);

                saveAsCompleted();
                break;

            default:
                return;
        }
    }

    public override bool handleButton(string action)
    {
        if (_Step == 0 && action == "Play")
        {
            return true;
        }
        else if (action == "magicDustTriangle")
        {
            if (_Step == 2)
                hideInstructor(false);
            else if (_Step == 5)
                advance();
            
            // The booster press is consumed at every step, even when it neither hides text nor
            // advances.
            return true;
        }
        else if (_Step == 6 && action == "UseConsumable")
        {
            // UseItemPopup up next -- freeze tutorial
            return true;
        }

        return base.handleButton(action);
    }

    public override bool consumableAllowed(ConsumableItem item)
    {
        return item.getItemID() == "magicDustTriangle";
    }

    public override int fakeConsumableAmount(string itemID)
    {
        if ((_Step >= 4 && _Step <= 7) && itemID == "magicDustTriangle")
        {
            return 1;
        }

        // Other items, and other steps, get -1.
        return -1;
    }
}
