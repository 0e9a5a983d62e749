/*
 * Wraps a map level button's GameObject. The constructor gathers its sprite, input, collider,
 * label, particle and friend-avatar collection, then applies the inactive look. The active
 * property runs updateState, which picks sprite name, scale, label visibility and a light pillar
 * from the level type string: "BOSS", "SUPER_GRUMPY" or anything else. update advances a timer by
 * the frame time, first firing the particle and later switching the button active. showAmountStars
 * lazily detaches a Stars child to show a rating.
 */
using System;
using UnityEngine;

public class LevelButton 
{
    private const float PARTICLE_TIME = 0.3f;
    private const float BUTTON_ACTIVATE_TIME = 0.8f;

    private const string LEVEL_INACTIVE = "level_grey_01";
    private const string LEVEL_ACTIVE = "level_blue_01";

    private const string LEVEL_GRUMPY_INACTIVE = "level_grumpee_grey_01";
    private const string LEVEL_GRUMPY_ACTIVE = "level_grumpee_01";

    private const string LEVEL_BOSS_INACTIVE = "level_purple_grey_01";
    private const string LEVEL_BOSS_ACTIVE = "level_purple_01";

    public const string PILLAR_ORANGE = "Prefabs/Light_Pillar_Orange";
    public const string PILLAR_PURPLE = "Prefabs/Light_Pillar_Purple";

    public const string LAYER_NAME = "TopUnityEffects";

	/// <summary>
	/// Seconds accumulated by update; it is never reset here, so each threshold fires only once per
	/// button.
	/// </summary>
	private float _Timer = 0;
    protected GameObject _GameObject;
    protected UISprite _UISprite;
    protected InteractiveObject _InteractiveaObject;
    protected ParticleSystem _Particle;
    protected UILabel _Label;
    protected BoxCollider _Collider;
    protected GameObject _FacebookUserParent;

    /// <summary>
    /// Starts false, so the constructor's updateState applies the inactive look with the collider
    /// disabled.
    /// </summary>
    private bool _Active = false;
    private string _LevelType;
    private Transform _Stars = null;
    private FriendButtonCollection _FriendCollection;
    private Transform _Pillar = null;
    private int _ViewIndex = -1;
    public LevelButton(GameObject obj, int viewIndex, string levelType)
    {
        _GameObject = obj;
        _ViewIndex = viewIndex;
        _LevelType = levelType;
        if (!_GameObject)
        {
            Console.LogError("No Main GameObject!! ", "", null);
        } // if error
        _UISprite = _GameObject.GetComponent<UISprite>();
        _InteractiveaObject = _GameObject.GetComponentInChildren<InteractiveObject>();
        _Collider = _GameObject.GetComponentInChildren<BoxCollider>();
        // The child named FacebookUserParent holds the FriendButtonCollection used for this
        // level's friend avatars.
        _FacebookUserParent = _GameObject.transform.Find("FacebookUserParent").gameObject;
        _FriendCollection = _FacebookUserParent.GetComponent<FriendButtonCollection>();

        if (!_InteractiveaObject
            || !_UISprite)
        {
            Console.LogError("LevelButton: Problem in INIT, " + obj.name, "", null);
        } // if error

        _Label = _GameObject.GetComponentInChildren<UILabel>();
        if (_Label != null)
        {
            // Placeholder text until the text property sets the level label.
            _Label.text = "x";
        } // if

        _Particle = _GameObject.GetComponentInChildren<ParticleSystem>();
        if (_Particle != null)
        {
            // Stopped so it plays only when triggerParticle runs; the renderer is enabled and the
            // object is moved onto the TopUnityEffects layer by name.
            _Particle.Stop();
            _Particle.startLifetime = 1.0f;
            _Particle.renderer.enabled = true;
            _Particle.gameObject.layer = LayerMask.NameToLayer(LAYER_NAME);
        } // if

        updateState();
    }

    /// <summary>
    /// Boss sprites are drawn at 1.5 times size and SUPER_GRUMPY ones at 1.2; all other types are
    /// drawn at 1.
    /// </summary>
    private static Vector3 LEVEL_BOSS_SCALE = 1.5f * Vector3.one;
    private static Vector3 LEVEL_GRUMPY_SCALE = 1.2f * Vector3.one;

    /// <summary>
    /// Get the current button width position
    public Vector3 getPosition()
    {
        return _UISprite.transform.localPosition;
    }

    public Transform getTransform()
    { return _UISprite.transform; }

    //////////////////////////
    public void triggerParticle()
    {
        if (_Particle != null)
        {
            _Particle.Play();
        } // if
    }

    private void placePillar(string resource, Vector3 scale)
    {
        // A pillar is created at most once per button, and only when the device asset profile
        // enables particles; later calls leave the existing one alone.
        if (_Pillar == null && AssetSettings.deviceProfile().getAssetProfile().UseParticles)
        {
            _Pillar = (Transform)GameObject.Instantiate(Resources.Load<Transform>(resource));
            _Pillar.parent = _UISprite.transform;
            // Dividing by the parent's scale cancels it: a boss sprite at 1.5 gives the pillar
            // 1/1.5 ≈ 0.67, netting a scale of 1. The pillar sits 10 units below the sprite's
            // origin.
            _Pillar.localScale = Vector3.one / scale.x;
            _Pillar.localPosition = Vector3.down * 10;
        }
    }

    //////////////////////////
    private void updateState()
    {
        // Level types are exact, case-sensitive string matches. The active and inactive branches
        // set the same pillar and scale and differ only in sprite name and label visibility.
        if (_Active)
        {
            if (_LevelType == "BOSS")
            {
                placePillar(PILLAR_PURPLE, LEVEL_BOSS_SCALE);
                _UISprite.spriteName = LEVEL_BOSS_ACTIVE;
                _UISprite.transform.localScale = LEVEL_BOSS_SCALE;
            } 
            else if (_LevelType == "SUPER_GRUMPY")
            {
                placePillar(PILLAR_ORANGE, LEVEL_BOSS_SCALE);
                _UISprite.spriteName = LEVEL_GRUMPY_ACTIVE;
                _UISprite.transform.localScale = LEVEL_GRUMPY_SCALE;
            }
            else
            {
                _UISprite.spriteName = LEVEL_ACTIVE;
                _UISprite.transform.localScale = Vector3.one;
            }

            _Label.gameObject.SetActive(true);
        } // if
        else
        {
            if (_LevelType == "BOSS")
            {
                placePillar(PILLAR_PURPLE, LEVEL_BOSS_SCALE);
                _UISprite.spriteName = LEVEL_BOSS_INACTIVE;
                _UISprite.transform.localScale = LEVEL_BOSS_SCALE;
            }
            else if (_LevelType == "SUPER_GRUMPY")
            {
                placePillar(PILLAR_ORANGE, LEVEL_BOSS_SCALE);
                _UISprite.spriteName = LEVEL_GRUMPY_INACTIVE;
                _UISprite.transform.localScale = LEVEL_GRUMPY_SCALE;
            }
            else
            {
                _UISprite.spriteName = LEVEL_INACTIVE;
                _UISprite.transform.localScale = Vector3.one;
            }

            _Label.gameObject.SetActive(false);
        } // else

        // The collider is enabled only while the button is active.
        _Collider.enabled = _Active;
    }

    //////////////////////////
    //return true when it's timer is complete
    public bool update()
    {
		// Comparing the previous timer with the new one detects the single frame that crosses each
		// threshold, even though the timer keeps growing afterwards.
		float lastTimer = _Timer;
		_Timer += Time.deltaTime;

		// At 0.3 s the particle plays; at 0.8 s the button turns active and true is returned once.
		// A single frame crossing both plays the particle and activates the button.
		if( lastTimer < PARTICLE_TIME && _Timer >= PARTICLE_TIME )
		{
			triggerParticle();
		}
		if( lastTimer < BUTTON_ACTIVATE_TIME && _Timer >= BUTTON_ACTIVATE_TIME )
		{
			active = true;

			return true;
		}

        return false;
    }

    //////////////////////////
    public bool active
    {
        get { return _Active; }
        // Setting active always re-runs updateState, even when the value is unchanged, reapplying
        // sprite, scale and collider.
        set
        {
            _Active = value;
            updateState();
        }
    }

    //////////////////////////
    public void showAmountStars(int value)
    {
        if (_Stars == null)
        {
            // Stars is found once and moved up to the button's parent, so it no longer inherits
            // the button's scale. Because it is no longer a child after the move, the reference is
            // cached.
            Transform t = _GameObject.transform.FindChild("Stars");
            t.parent = _GameObject.transform.parent;
            _Stars = t;
        }

        if (_Stars != null)
        {
            if (value > 0)
            {
                // The sprite name is built from the count, so 2 gives "level_rating_2"; zero or a
                // negative count hides the stars.
                _Stars.GetComponent<UISprite>().spriteName = "level_rating_" + value;
                _Stars.gameObject.SetActive(true);
            }
            else
            { _Stars.gameObject.SetActive(false); }
        }
    }

    //////////////////////////
    public GameObject gameObject
    {
        get
        {
            return _GameObject;
        }
    }

    //////////////////////////
    public InteractiveObject interactiveObject
    {
        get
        {
            return _InteractiveaObject;
        }
    }

    //////////////////////////
    public ParticleSystem particleSystem
    {
        get
        {
            return _Particle;
        }
    }

    //////////////////////////
    public string text
    {
        get
        {
            return _Label.text;
        }
        set
        {
            _Label.text = value;
        }
    }

    public int viewIndex
    { get { return _ViewIndex; } }

    public GameObject facebookUserParent
    {
        get
        {
            return _FacebookUserParent;
        }
    }

    public FriendButtonCollection friendCollection
    {
        get
        {
            return _FriendCollection;
        }
    }
}
