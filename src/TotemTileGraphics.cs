/*
 * Totem variant of TileGraphics that shows only a colour animation. Its setTile stores the tile
 * without redrawing, so updateGraphics must be called separately, and updateGraphics picks the
 * animation from colour bits alone, with no special, overlay or icon handling. initGraphics leaves
 * the particle lookup empty, so playSpecialParticle plays nothing, and does not deactivate the
 * queen or chorus templates.
 */
using UnityEngine;
using System.Collections.Generic;

public class TotemTileGraphics : TileGraphics
{
    static readonly Vector2 TOTEM_OFFSET = new Vector2(-45, 0);

    public override void setTile(Tile t)
    {
        _Tile = t;
    }

    //SETTING UP ANIMATION CONTROLLERS
    protected override void initGraphics()
    {
        _AnimLookup = new Dictionary<int,TileAnimBase>();
        _AllAnims = new TileAnimBase[_AllPrefabs.Length];

        foreach (ParticleSystem p in _Particles)
        {
            if (p != null)
            {
                p.gameObject.SetActive(false);
            }
        }

        _ParticleLookup = new Dictionary<int,ParticleSystem>();
    }

    public override void updateGraphics()
    {
        foreach (TileAnimBase anim in _AllAnims)
        {
            if (anim != null && anim.gameObject.activeSelf)
            {
                anim.gameObject.SetActive(false);
            }
        }

        int s = _Tile.getSpecialBits();
        int c = _Tile.getColorBits();
        // Colour bits must equal one of the five colour constants; otherwise no animation is
        // returned and setColor has nothing to act on.
        _CurrentAnim = setCurrentAnimByMask(c);
        _CurrentAnim.setColor(c, s, _Tile.getHealth());
        _CurrentAnim.gameObject.SetActive(true);
        _CurrentAnim.changeState(_Tile.getStaticAnimState());
    }

    //the default
    protected virtual TileAnimBase setCurrentAnimByMask(int key)
    {
        // Declared virtual rather than override, so it hides the base method: updateGraphics here
        // reaches this version, while base TileGraphics code calling setCurrentAnimByMask still
        // reaches the base one. Colour animations sit at zero offset under the bottom pivot and
        // are cached the same way as in the base.
        TileAnimBase returnAnim = null;

        if (!_AnimLookup.TryGetValue(key, out returnAnim))
        {
            if (key == Tile.COLOR_BITS_YELLOW)
            {
                returnAnim = instantiateToParent(_AllPrefabs[INDEX_YELLOW], _BottomPivot.gameObject, "yellow", Vector3.zero);
                _AllAnims[INDEX_YELLOW] = returnAnim;
                _AnimLookup.Add(Tile.COLOR_BITS_YELLOW, returnAnim);
            }
            else if (key == Tile.COLOR_BITS_GREEN)
            {
                returnAnim = instantiateToParent(_AllPrefabs[INDEX_GREEN], _BottomPivot.gameObject, "green", Vector3.zero);
                _AllAnims[INDEX_GREEN] = returnAnim;
                _AnimLookup.Add(Tile.COLOR_BITS_GREEN, returnAnim);
            }
            else if (key == Tile.COLOR_BITS_RED)
            {
                returnAnim = instantiateToParent(_AllPrefabs[INDEX_RED], _BottomPivot.gameObject, "red", Vector3.zero);
                _AllAnims[INDEX_RED] = returnAnim;
                _AnimLookup.Add(Tile.COLOR_BITS_RED, returnAnim);
            }
            else if (key == Tile.COLOR_BITS_PURPLE)
            {
                returnAnim = instantiateToParent(_AllPrefabs[INDEX_PURPLE], _BottomPivot.gameObject, "purple", Vector3.zero);
                _AllAnims[INDEX_PURPLE] = returnAnim;
                _AnimLookup.Add(Tile.COLOR_BITS_PURPLE, returnAnim);
            }
            else if (key == Tile.COLOR_BITS_BLUE)
            {
                returnAnim = instantiateToParent(_AllPrefabs[INDEX_BLUE], _BottomPivot.gameObject, "blue", Vector3.zero);
                _AllAnims[INDEX_BLUE] = returnAnim;
                _AnimLookup.Add(Tile.COLOR_BITS_BLUE, returnAnim);
            }
        }

        return returnAnim;
    }
}
