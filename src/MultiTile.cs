/*
 * Base for tiles that span several grid cells and carry health instead of clearing in one hit.
 * Positions are cell centres on a 186-unit grid, shifted by the cd offset, and colours come from a
 * comma-separated config string. collect routes damage through the virtual reduceHealth, which
 * does nothing here, so health only drops in subclasses that override it or through
 * reduceHealth(int).
 */
using UnityEngine;
using System;
using com.valnoza.config.generated;

public class MultiTile : Tile
{
    protected int   _Health;
    protected int   _MaxHealth;
    protected int   _W;
    protected int   _H;
    protected bool _DamagedThisRound;

    protected Vector2 cd;

    public bool damagedThisRound { get { return _DamagedThisRound; } }

    public MultiTile() {}

    public override int getW()
    {
        return _W;
    }

    public override int getH()
    {
        return _H;
    }
    
    public virtual bool useAbilities(){return false;}
    public virtual bool willAttackNextTurn(){return false;}

    /// <summary>
    /// ORs together the bits of each comma-separated colour id after trimming it. So "red, blue"
    /// yields both colours' bits combined, and a repeated id changes nothing.
    /// </summary>
    public static int getMultiColorBitsFromEntryString(string e)
    {
        int ret = 0;
        string [] cols = e.Split(',');
        
        var colorsManager = Config.Instance.TileColorsManager;
        for (int c = 0; c < cols.Length; c++)
        {
            ret |= colorsManager.FindById(cols[c].Trim()).Bits;
        }

        return ret;
    }

    public override void setInChain(Chain chain)
    {
        // Joining a chain clears the damage flag, while being removed from one (null) leaves it
        // set.
        if (_DamagedThisRound && chain != null) 
        {
            _DamagedThisRound = false;
        }

        _MyChain = chain;
        _Graphics.setInChain(chain);
    }

    public override int getHealth()
    {
        return _Health;
    }

    public int getPredictiveHealth()
    {
        // Subtracts pending chorus damage and, while the game shows predictions, the predicted
        // chain damage. For example, health 10, chorus 2 and prediction 3 give 5.
        int h =  _Health - _AffectedByChorusAmount;

        if (GameManager.instance != null)
        {
            GameConnect game = GameManager.instance.game;

            if (game.showPredictedHealth())
            {
                h -= game._PredictDamage;
            }
        }

        return h;
    }

    public void setAnimState(int val, float delay = 0)
    {
        base.setAnimState(val, delay);
    }

    public override Vector2 getLinePos()
    {
        // Centre of the anchor cell in 186-unit cells plus cd; cell (2,0) gives (465, 93) before
        // the offset.
        return new Vector2((_PosX + 0.5f) * 186f, (_PosY + 0.5f) * 186f) + cd;
    }

    public override void markDropStartPos(int startX, int startY, int gridHeight)
    {    
    }

    public virtual void collect(int type, Chain chain, float delay, int amount)
    {
        if (_Health > 0)
        {
            resetToStatic();
            reduceHealth(chain, type, amount);
            // Defeat effects run only when this hit takes health from positive to zero or below,
            // because the outer check skips tiles already at zero.
            if (_Health <= 0)
            {
                AudioManager.sendBossTrigger("defeat");
                setAnimState(4, delay);
            }
        }
    }

    public virtual string getColorsString(){return string.Empty;}

    public Vector2 getGraphicsWorldPos() { return _Graphics.transform.position; }

    public override Vector2 getGraphicsPos(float x, float y)
    {
        return new Vector2((x + 0.5f) * 186f, (y + 0.5f) * 186f) + cd;
    }

    public override Vector3 getGraphicsPos3(float x, float y)
    {
        return new Vector3((x + 0.5f) * 186f, (y + 0.5f) * 186f, 0) + (Vector3)cd;
    }

    public int getMaxHealth()
    {
        return _MaxHealth;
    }

    public override int getHealthPrc()
    {
        // Integer percentage truncated toward zero, so 7 of 20 gives 35; _MaxHealth must be
        // non-zero.
        return (_Health * 100 ) / _MaxHealth;
    }

    public override void reduceHealth(Chain chain, int type)
    {
        reduceHealth(chain, type, 1);
    }

    public virtual void reduceHealth(Chain chain, int type, int amount)
    {
    }

    public void addHealth(int amount)
    {
        _Health += amount;
    }

    public void reduceHealth(int amount)
    {
        _Health -= amount;
    }

}
