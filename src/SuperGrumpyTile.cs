/*
 * Models a boss tile whose size, health, colours and prefab come from a GrumpyBattleEntry, with
 * health set from the entry in init. Chain hits flow through collect into reduceHealth, which
 * plays the hit animation and flags the tile as damaged. On death it reports the objective and
 * normalizes the background tiles under it. Positions use the centre of the whole footprint rather
 * than the anchor cell.
 */
using UnityEngine;
using com.valnoza.config.generated;

public class SuperGrumpyTile : MultiTile
{
    private const int COLLECTED = 0;
    private const int REQUIRED  = 1;

    protected GrumpyBattleEntry _GrumpyEntry;

    private Vector2 _ColliderCenterOffset;

    private int _TilesExploding;

    public SuperGrumpyTile(GrumpyBattleEntry be, TileGraphics prefab)
    {
        _GrumpyEntry = be;
        _W = be.Width;
        _H = be.Height;
        _Graphics = prefab as SuperGrumpyTileGraphics;
        // Shift from the anchor cell's centre to the footprint's centre; a 3x2 boss gives (186,
        // 93).
        _ColliderCenterOffset = new Vector2((_W - 1) * 186 / 2f, (_H - 1) * 186 / 2f);
    }

    public GrumpyBattleEntry getEntry()
    {
        return _GrumpyEntry;
    }

    protected override void setGraphicsPos()
    {
        _Graphics.transform.localPosition = getCorrectGraphicsPos();
    }

    public void init(int x, int y)
    {
        // setTile makes the graphics load the boss prefab named in the entry, so the entry stored
        // by the constructor must already be present.
        revive();
        _Graphics.setTile(this);
        base.init(x, y, 0, TileBase.SPECIAL_BITS_SUPER_GRUMPY, null);
        _Area = new Rect(x, y, _W, _H);
        _MaxHealth = _Health = _GrumpyEntry.RequiredToKill;
        _ColorBits = MultiTile.getMultiColorBitsFromEntryString(_GrumpyEntry.TileColors);
        setColliderStatus();
        setNonDropping();
        setGraphicsPos();
        _TileDirty = true;
    }

    public override void setInChain(Chain chain)
    {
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

    /// <summary>
    /// Hides the MultiTile version rather than overriding it, so callers holding a MultiTile
    /// reference get the base calculation. In the connect state it subtracts the current chain's
    /// effective count when the chain colour shares a bit with the tile's colours. For example,
    /// health 10, chorus 2 and a matching chain of 3 give 5.
    /// </summary>
    public new int getPredictiveHealth()
    {
        int h = _Health - _AffectedByChorusAmount;

        if (GameManager.instance != null)
        {
            GameConnect game = GameManager.instance.game;

            if (game.getState() == GameConnect.GameState.STATE_CONNECT)
            {
                Chain chain = game.getCurrentChain();
                if (chain != null && (chain.getChainColor() & _ColorBits) != 0)
                {
                    h -= chain.getEffectiveCount();
                }
            }
        }

        return h;
    }

    public new int getMaxHealth()
    {
        return _MaxHealth;
    }

    public int getLowHealthPrc()
    {
        return 35;
    }

    public override int getHealthPrc()
    {
        // Measured against RequiredToKill, so health added through addHealth can push the result
        // above 100; 12 of 20 gives 60.
        return (_Health * 100) / _GrumpyEntry.RequiredToKill;
    }

    public override void reduceHealth(Chain chain, int type)
    {
        reduceHealth(chain, type, 1);
    }

    public override void reduceHealth(Chain chain, int type, int amount)
    {
        // The damaged flag keeps the graphics from returning to the static animation when the
        // chain clears.
        _Graphics.currentAnim.changeState(16);
        _DamagedThisRound = true;
        AudioManager.sendSFXGrumpeeBoss();

        // Type 1 subtracts the accumulated chorus count and ignores amount.
        if (type == 1)
        {
            _Health -= _AffectedByChorusAmount;
        }
        else
        {
            _Health -= amount;
        }

        if (_Health <= 0)
        {
            GameScoreManager.objectiveSpecialRemoved(this, TileBase.SPECIAL_BITS_SUPER_GRUMPY, type, 1);
            GameManager.instance.game.getGrid()._GridDraw.normalizeBGTiles(this);
        }
    }

    public override void collect(int type, Chain chain, float delay, int amount)
    {
        if (_Health > 0)
        {
            resetToStatic();
            reduceHealth(chain, type, amount);
            // Uses the boss defeat sound and animation state 14 instead of the base trigger and
            // state 4.
            if (_Health <= 0)
            {
                AudioManager.sendSFXGrumpeeBossDefeat();
                _Graphics.currentAnim.changeState(14);
            }
        }
    }

    public override string getColorsString()
    {
        return _GrumpyEntry.TileColors;
    }

    public override void collect(int type, Chain chain, float delay)
    {
        collect(type, chain, delay, 1);
    }

    public new void addHealth(int amount)
    {
        _Health += amount;
    }

    public new void reduceHealth(int amount)
    {
        _Health -= amount;
    }

    public override void highlightGonnaExplode(bool gonnaExplode)
    {
        if (gonnaExplode)
        {
            // Each call with true adds one to the chorus count, while a call with false resets it
            // to zero rather than lowering it by one.
            _AffectedByChorusAmount++;
        }
        else
        {
            _AffectedByChorusAmount = 0;
        }
    }

    public new void setAnimState(int val, float delay = 0)
    {
        base.setAnimState(val, delay);
    }

    public override Vector2 getLinePos()
    {
        return new Vector2((_PosX + 0.5f) * 186f, (_PosY + 0.5f) * 186f) + _ColliderCenterOffset;
    }

    public override void markDropStartPos(int startX, int startY, int gridHeight)
    {
    }

    public new Vector2 getGraphicsWorldPos() { return _Graphics.transform.position; }

    public override Vector2 getGraphicsPos(float x, float y)
    {
        return new Vector2((x + 0.5f) * 186f, (y + 0.5f) * 186f) + _ColliderCenterOffset;
    }

    public override Vector3 getGraphicsPos3(float x, float y)
    {
        return new Vector3((x + 0.5f) * 186f, (y + 0.5f) * 186f, 0) + (Vector3)_ColliderCenterOffset;
    }
}
