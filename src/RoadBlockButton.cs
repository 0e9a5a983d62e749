/*
 * Wraps a road-block button's GameObject. The constructor gathers its button, input, collider and
 * particle, and collects three friend avatar slots from the children FacebookUser1 to
 * FacebookUser3. setLevelId fills those slots with pictures of the helpers returned for a level.
 * Unlike LevelButton, the button starts active, and active only stores a flag without changing
 * anything on screen.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RoadBlockButton 
{
    private const string LEVEL_INACTIVE = "level_grey_01";
    private const string LEVEL_ACTIVE = "level_blue_01";

    public const string LAYER_NAME = "TopUnityEffects";

	public const string FACEBOOK_USER_PREFIX = "FacebookUser";
    protected GameObject _GameObject;
    protected UIButton _UIButton;
    protected InteractiveObject _InteractiveaObject;
    protected ParticleSystem _Particle;
	protected BoxCollider _Collider;
	protected GameObject _FacebookUserParent;

    private List<FriendRoadBlockButton> _FaceList;

    private bool _Active = false;
    /// <summary>
    /// Base depth passed to every friend picture in setLevelId.
    /// </summary>
    private int _DepthStart = 0;
    private int _ViewIndex = -1;

    public RoadBlockButton(GameObject obj, int viewIndex, int depth)
    {
        _GameObject = obj;
        _ViewIndex = viewIndex;
        _DepthStart = depth;
        if (!_GameObject)
        {
            Console.LogError("No Main GameObject!! ", "", null);
        } // if error
        _UIButton = _GameObject.GetComponent<UIButton>();
        _InteractiveaObject = _GameObject.GetComponentInChildren<InteractiveObject>();
		_Collider = _GameObject.GetComponentInChildren<BoxCollider>();


        if (!_InteractiveaObject
            || !_UIButton
            || !_Collider)
        {
            Debug.LogError("RoadBlockButton: Problem in INIT, " + obj.name);
        } // if error

		_FaceList = new List<FriendRoadBlockButton>();

		FriendRoadBlockButton friend = null;
		// Slot names use a 1-based suffix, so list index 0 holds FacebookUser1.
		for(int i = 1; i <= 3; i++)
		{
			friend = _GameObject.transform.Find(FACEBOOK_USER_PREFIX + i).GetComponent<FriendRoadBlockButton>();
			_FaceList.Add(friend);
		}

        _Particle = _GameObject.GetComponentInChildren<ParticleSystem>();
        if (_Particle != null)
        {
            // Stopped so it plays only when triggerParticle runs; the renderer and layer are set
            // as in LevelButton.
            _Particle.Stop();
            _Particle.startLifetime = 1.0f;
            _Particle.renderer.enabled = true;
            _Particle.gameObject.layer = LayerMask.NameToLayer(LAYER_NAME);
        } // if

        _Active = true;
    }

	public void setLevelId(int level)
	{
		// A level of 0 or below, or a null or empty helper list, leaves all slots untouched.
		if(level > 0)
		{
			FacebookUser[] users = GeneralManager.getRoadBlockHelpersForLevel(level);
			if(users != null && users.Length > 0)
			{
				FriendRoadBlockButton friend = null;
				for(int i = 0; i < _FaceList.Count; i++)
				{
					friend = _FaceList[i];

					// Helpers fill the slots in order and any beyond three are ignored; with two
					// helpers the third slot keeps what it showed. Each picture gets depth
					// _DepthStart directly rather than through FriendRoadBlockButton.setDepth.
					if(users.Length > i && friend != null)
						friend.setImage(users[i].getPictureUrl(100), _DepthStart);
				}
			}
		}
	}

    //////////////////////////
    public void triggerParticle()
    {
        if (_Particle != null)
        {
            _Particle.Play();
        } // if
    }

    //////////////////////////
    public bool active
    {
        get { return _Active; }
        set
        {
            // Only stores the flag; no sprite or collider changes.
            _Active = value;
        }
    }

    //////////////////////////
    public void showAmountStars(int value)
    {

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

    public int viewIndex
    { get { return _ViewIndex; } }
    
}
