/*
 * Builds and drives the boss visuals. setTile loads the prefab named by the tile's entry, hangs it
 * under the bottom pivot and attaches a SuperGrumpyTileAnim. Each update counts down a timer and
 * plays idle state 17 or 18, which the anim component then returns to 0. Leaving a chain resets
 * the boss to its static state unless it was hit this round.
 */
using System;
using UnityEngine;

public class SuperGrumpyTileGraphics : TileGraphics
{
    private const float GLOW_BASE_SCALE = 1.8f;         //Additive Glow, base size
    private const float GLOW_GROW_T     = 0.3f;         //Additive Glow grow pulse duration
    private const float GLOW_GROW_PULSE = 0.4f;         //Additive Glow grow pulse duration
    private const float GLOW_GROW_MAX   = 0.07f;        //Additive Glow grow max size


    private static readonly Vector2 BOSS_OFFSET = new Vector2(0, -50);

    public GameObject _BossPrefab;

    private const int IDLE_ANIM_TIMER_START_MIN = 5;
    private const int IDLE_ANIM_TIMER_START_MAX = 20;

    private const int IDLE_ANIM_TIMER_FOLLOWUP_MIN = 10;
    private const int IDLE_ANIM_TIMER_FOLLOWUP_MAX = 20;

    private bool    _WasInChain;

    private const  float _COLLIDER_SCALE = 0.8f;

    public SuperGrumpyTileGraphics() {}

    override public int idleStartMin { get { return IDLE_ANIM_TIMER_START_MIN; } }
    
    override public int idleStartMax { get { return IDLE_ANIM_TIMER_START_MAX; } }
    
    override public int idleFollowUpMin { get { return IDLE_ANIM_TIMER_FOLLOWUP_MIN; } }
    
    override public int idleFollowUpMax { get { return IDLE_ANIM_TIMER_FOLLOWUP_MAX; } }
    
    override public void setTile(Tile t)
    {
        _Tile = t;

        // The cast throws if the tile is not a SuperGrumpyTile, so this graphics class only pairs
        // with that tile type.
        SuperGrumpyTile st = (SuperGrumpyTile)t;

        GameObject o = Resources.Load<GameObject>(st.getEntry().Prefab);
    
        _BossPrefab = Instantiate(o) as GameObject;
        _BossPrefab.transform.parent = _BottomPivot.transform;
        // Moving the pivot by BOSS_OFFSET shifts the boss parented to it 50 units down with it.
        _BottomPivot.transform.localPosition = new Vector3(BOSS_OFFSET.x, BOSS_OFFSET.y, 0);
        _BossPrefab.name = st.getEntry().Prefab;
      
        _CurrentAnim = _BossPrefab.AddComponent<SuperGrumpyTileAnim>();
        _CurrentAnim.init();
        _CurrentAnim.changeState(1);
        _CurrentAnim.changeState(0);
    }

    override protected void initGraphics()
    {
    }

    override public void updateGraphics()
    {
    }

    override protected void update()
    {
        if (_CurrentAnim != null)
        {
            _CurrentAnimTimer -= Time.deltaTime;
            if (_CurrentAnimTimer < 0)
            {
                // Range with integer bounds excludes the maximum, so i is 0 or 1 and both idle
                // states are equally likely. The next wait is a whole number of seconds from 10 to
                // 19.
                int i = UnityEngine.Random.Range(0, 2);
                if (i == 0)
                {
                    _CurrentAnim.changeState(17);
                }
                else
                {
                    _CurrentAnim.changeState(18);
                }

                _CurrentAnimTimer = UnityEngine.Random.Range(IDLE_ANIM_TIMER_FOLLOWUP_MIN, IDLE_ANIM_TIMER_FOLLOWUP_MAX);
            }        
        }
    }    

    override public void setInChain(Chain chain)
    {
        // SuperGrumpyTile clears the damaged flag only when the tile joins a new chain, so a boss
        // hit this round keeps its hit animation after the chain clears.
        if (chain == null && !((SuperGrumpyTile)_Tile).damagedThisRound && (_CurrentAnim != null))
        {
            _CurrentAnim.changeState(_Tile.getStaticAnimState());
        }
    }

    /*no se usa ni se utilizara por el momento -DEBUG METHOD*/
    [UnityEngine.ContextMenu("playDeathParticle")]
    public void playDeathParticle()
    {
        GameObject deatObject = Instantiate(GameModeAssets.get()._BossDeathParticles);
        deatObject.transform.parent = this.transform;
        deatObject.transform.position = this.transform.position;
        deatObject.transform.localScale = Vector3.one;
        
        deatObject.layer = LayerMask.NameToLayer("TopUnityEffects");

        // Iterating a Transform visits only direct children, so grandchildren keep their own
        // layer.
        foreach (Transform tr in deatObject.transform)
        {
            tr.gameObject.layer = LayerMask.NameToLayer("TopUnityEffects");
        }
        
        deatObject.gameObject.SetActive(true);
    }
}
