/*
 * Shows or hides one highlight sprite over a grid cell. A negative strength hides it. Otherwise
 * the sprite is chosen by the highlight type, and a boss highlight is drawn 2.1 times larger and
 * shifted by 93 on every axis.
 */
using UnityEngine;

public class ChorusHighlight : MonoBehaviour
{
    public enum TileHighlight
    {
        TYPE_DUST,
        TYPE_CHORUS
    }

    public SpriteRenderer _R;
    public Sprite[] _Sprites;

    public void setPos(int x, int y, int strength, TileHighlight type, bool isBoss = false)
    {
        if (strength >= 0)
        {
            _R.enabled = true;
            // _Sprites is indexed by enum order, so TYPE_DUST uses entry 0 and TYPE_CHORUS uses
            // entry 1, and the array needs at least two entries.
            _R.sprite = _Sprites[(int)type];

            if (isBoss)
            {
                transform.localScale = Vector2.one * 2.1f;
                transform.localPosition = Tile.getGraphicsPos3Static(x, y) + (Vector3.one * 93);
            }
            else
            {
                transform.localScale = Vector2.one;
                transform.localPosition = Tile.getGraphicsPos3Static(x, y);
            }
        }
        else
        {
            _R.enabled = false;
        }
    }

    public void disable()
    {
        _R.enabled = false;
    }
}
