/*
 * Tile variant tied to TotemTileGraphics that draws no explode highlight and counts charge instead
 * of being collected: each collect of type 5 adds one to the charge level and shows the new level
 * as a score popup, while other types do nothing.
 */
using UnityEngine;

public class TotemTile : Tile
{
    private int _ChargeLevel;
    public int chargeLevel
    {
        get { return _ChargeLevel; }
        set { _ChargeLevel = value; }
    }

    public TotemTile(TotemTileGraphics go)
    {
        // _Graphics is assigned before setTile so the graphics hold this tile from the start.
        _Graphics = go;
        _Graphics.setTile(this);
    }

    public override void highlightGonnaExplode(bool gonnaExplode)
    {
        //NO HIGHLIGHT
    }

    public override void collect(int collectType, Chain chain = null, float delay = 0)
    {
        if (collectType == 5)
        {
            _ChargeLevel++;
            _Graphics.showScore(chargeLevel);
            Debug.Log(" TOTEM DAMAGE ");
        }
    }
}
