/*
 * Shows an ice tile as one sprite picked from a table by special bits, colour and health. Dimming
 * tints every sprite renderer and turns the Animator off, and unDim turns it back on. The sprite
 * renderer is fetched in init, so setColor needs init to have run first.
 */
using UnityEngine;

public class IceTileAnim : TileAnimBase
{
    private const int PURPLE  = 0;
    private const int GREEN   = 1;
    private const int BLUE    = 2;
    private const int RED     = 3;
    private const int YELLOW  = 4;
    private const int EMPTY   = 5;
    private const int HAPPY   = 6;
    private const int GRUMPY  = 7;
    private const int DELIVER = 8;

    private const int STAGES  = 2;

    public Sprite [] _Colors;

    public IceTileAnim() {}

    override public void init()
    {
        base.init();
        _Sprite = gameObject.GetComponent<SpriteRenderer>();
    }

    override public void setColor(int color,int special, int health)
    {
        // Health is clamped to 1..2, so it always indexes one of the two slots in each color's pair.
        health = Mathf.Clamp(health, 1, 2);
        // Special bits are tested before colour, in the order happy, grumpy, deliver, so the first
        // matching bit wins. Each entry has two sprites: purple 0-1, green 2-3, blue 4-5, red 6-7,
        // yellow 8-9, any other colour 10-11, happy 12-13, grumpy 14-15 and deliver 16-17. _Colors
        // therefore needs at least 18 sprites, and a blue tile with health 2 uses index 5.
        if ((special & TileBase.SPECIAL_BITS_HAPPEE) != 0)
        {
            _Sprite.sprite = _Colors[12 + (health-1)];
        }
        else if ((special & TileBase.SPECIAL_BITS_GRUMPEE) != 0)
        {
            _Sprite.sprite = _Colors[14+(health-1)];
        }
        else if ((special & TileBase.SPECIAL_BITS_DELIVER) != 0)
        {
            _Sprite.sprite = _Colors[16 + (health-1)];
        }
        else if(color == TileBase.COLOR_BITS_YELLOW)
        {
            _Sprite.sprite = _Colors[8+(health-1)];
        }
        else if(color == TileBase.COLOR_BITS_BLUE)
        {
            _Sprite.sprite = _Colors[4+(health-1)];
        }
        else if(color == TileBase.COLOR_BITS_PURPLE)
        {
            _Sprite.sprite = _Colors[0+(health-1)];
        }
        else if(color == TileBase.COLOR_BITS_RED)
        {
            _Sprite.sprite = _Colors[6+(health-1)];
        }
        else if(color == TileBase.COLOR_BITS_GREEN)
        {
            _Sprite.sprite = _Colors[2+(health-1)];
        }
        else
        {
            _Sprite.sprite = _Colors[10+(health-1)];
        }

    }

    override public void dim()
    {
        // Renderers are looked up on first use and the same array is reused by both dim and unDim.
        if (_Renderers == null)
        {
            _Renderers = gameObject.GetComponentsInChildren<SpriteRenderer>();
        }

        _Anim.enabled = false;
        int c = _Renderers.Length;
        // Counts down from the last renderer to index 0; an empty array runs no iterations.
        while ((c--) != 0)
        {
            _Renderers[c].color = _DimmedColor;
        }

        _Dimmed = true;
    }

    override public void unDim()
    {
        if (_Renderers == null)
        {
            _Renderers = gameObject.GetComponentsInChildren<SpriteRenderer>();
        }

        _Anim.enabled = true;
        int c = _Renderers.Length;
        while ((c--) != 0)
        {
            _Renderers[c].color = Color.white;
        }

        _Dimmed = false;
    }
}
