/*
 * Six-step tutorial for the trumpetCleanser booster. It masks the board, highlights BoosterButton5
 * with text, points at MiddleButton, then arrows the booster button again. At step 6 it re-enables
 * tiles, hides highlights and the instructor and saves completion. handleButton swallows Play at
 * step 0, hides the text for a trumpetCleanser press at step 2 or 5, and advances on UseConsumable
 * at step 3; other actions go to the base. Only this consumable is allowed, and one is reported in
 * stock at steps 4 and 5.
 */
using UnityEngine;

public class TutorialModuleTrumpetCleanser : TutorialModuleConsuBase
{
    public TutorialModuleTrumpetCleanser(int level, int location) : base(level, location)
    {

    }

    protected override void advance()
    {
        base.advance();

        switch (_Step)
        {
            case 1:
                disableTilesExcept(null);
                maskTiles(0, 0, 0, 0, 0, 1);
                break;

            case 2:
                Vector3 center = GameObject.Find("BoosterButton5").transform.position;
                maskPosition(center.x, center.y, 0f, 300, 300);
                showInstructor(TextManager.Instance.getText("TID_TUTORIAL_CONSUMABLE_5_1"), 2, 1, false);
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

                center = GameObject.Find("BoosterButton5").transform.position;
                maskPosition(center.x, center.y, 0f, 300, 300);

                // Moves the arrow slightly left of the button's center.
                center.x -= 0.05f;

                arrowHighlight(center, 45f, false);
                break;

            case 6:
                hideArrow();

                enableTiles();
                hideHighlights(0.1f);
                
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
        else if ((_Step == 2 || _Step == 5) && action == "trumpetCleanser")
        {
            // During step 2/5 move on intro text & don't call other popups
            hideInstructor(false);
            return true;
        }
        else if (_Step == 3 && action == "UseConsumable")
        {
            // This UseConsumable press is the only thing in handleButton that moves the tutorial
            // from step 3 to step 4, where the reported stock begins.
            advance();
            return true;
        }

        return base.handleButton(action);
    }

    public override bool consumableAllowed(ConsumableItem item)
    {
        return item.getItemID() == "trumpetCleanser";
    }

    public override int fakeConsumableAmount(string itemID)
    {
        if ((_Step >= 4 && _Step <= 5) && itemID == "trumpetCleanser")
        {
            return 1;
        }

        // Other items, and steps outside 4 and 5, report zero.
        return 0;
    }
}
