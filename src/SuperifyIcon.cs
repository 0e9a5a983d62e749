/*
 * Animates an icon that flies from a randomised start point to a target tile, circling around its
 * path with a radius that shrinks as it closes in. On arrival it turns that tile super. Every live
 * icon joins a static list in Awake and leaves it on arrival or destruction, so `active` reports
 * whether any icon is still in flight. Callers set the start position before setTarget, because
 * the flight time is computed from the distance to _Start.
 */
using System.Collections.Generic;
using UnityEngine;

public class SuperifyIcon : MonoBehaviour
{
    static List<SuperifyIcon> _Pool = new List<SuperifyIcon>();
    public static bool active
    {
        get { return _Pool.Count > 0; }
    }
    /// <summary>
    /// Lets outside code drop an icon from the in-flight list without destroying it.
    /// </summary>
    public static void remove(SuperifyIcon s)
    {
        if (_Pool != null)
            _Pool.Remove(s);
    }
    private bool _Homing;

    private void Awake()
    {
        _Pool.Add(this);
    }

    /// <summary>
    /// Destroying an icon removes only that icon from the list, so active stays true while others remain.
    /// </summary>
    private void OnDestroy()
    {
        _Pool.Remove(this);
    }

    private const int _PositionRandOffset = 93;
    private Vector3 _Start;
    private Vector3 _Target;
    private Vector3 _Position;
    private float _Time;
    private float _HomingTime;
    private Tile _TargetTile;
    private float _StartScale = 0.8f;
    private float _TargetTime = 1.3f;
    void Update()
    {
        _Time += Time.deltaTime;
        // Progress is computed before _HomingTime grows this frame, so it lags by one frame.
        // Before setTarget it stays 0, and the icon orbits its start point at the full radius.
        float homedPercent = (float)(_HomingTime / _TargetTime);
        if (_Homing)
        {
            _HomingTime += Time.deltaTime;
            _Position = Vector3.Lerp(_Start, _Target, homedPercent);
            // The icon shrinks by 10% each frame over the last 15% of the flight.
            if (homedPercent > 0.85f)
                this.transform.localScale *= 0.9f;
        }
        // The orbit radius is 93 × (1 − progress): 93 at the start, 46.5 halfway, and 0 on
        // arrival.
        float extraX = Utils.fastSin(_Time * 3) * (1-homedPercent) * 93;
        float extraY = Utils.fastCos(_Time * 3) * (1-homedPercent) * 93;
        if (float.IsNaN((_Position + new Vector3(extraX, extraY)).x))
        {
            Debug.Log("moi");
        }
        this.transform.localPosition = _Position + new Vector3(extraX, extraY);
        // Progress only advances while homing, so this point is reached only after setTarget has
        // set _TargetTile.
        if (homedPercent >= 1) // if we are supposed to be done
        {
            _TargetTile.makeSuper();
            // The tutorial spot is shown only for levels whose id is above 0.
            if (GameManager.instance.currentLevel.levelId > 0)
            {
                TutorialManager.initTutorial(-4, 64);
                TutorialManager.setCustomSpot(_TargetTile.getCoordinates());
            }
            _Pool.Remove(this);
            Destroy(this.gameObject);
            AudioManager.sendSFXSuperifyMonsters();
        }
    }

    public void setTarget(Tile tile)
    {
        if (tile != null)
        {
            _TargetTile = tile;
            _Target = (Vector3)tile.getCorrectGraphicsPos() + TileGraphics.iconOffset;
            _Homing = true;
            // Flight time scales with distance at 0.2 s per 186 units. For example, 930 units
            // takes 1.0 s.
            _TargetTime = Vector3.Distance(_Start, _Target) / 186f * 0.2f;
        }
    }

    public void setStartPos(Vector2 pos)
    {
        this.transform.localScale = Vector3.one * _StartScale;
        // With int arguments, Random.Range excludes the maximum, so each offset falls between -93
        // and 92.
        Vector2 randPos = new Vector2(Random.Range(-_PositionRandOffset, _PositionRandOffset), Random.Range(-_PositionRandOffset, _PositionRandOffset));
        _Position = _Start = this.transform.localPosition = pos + randPos;
    }

    public void setStartPos(Tile tile)
    {
        this.transform.localScale = Vector3.one * _StartScale;
        Vector2 randPos = new Vector2(Random.Range(-_PositionRandOffset, _PositionRandOffset), Random.Range(-_PositionRandOffset, _PositionRandOffset));
        _Position = _Start = this.transform.localPosition = tile.getCorrectGraphicsPos() + randPos;
    }
}
