/*
 * Base avatar button: Unity's Awake and Start forward to the virtual awake and start, so
 * subclasses extend setup by overriding them. awake caches the image and collider components from
 * the same GameObject. setImage and getSize depend on those references, so both need Awake to have
 * run first.
 */
using UnityEngine;

public class FriendButton : MonoBehaviour 
{
    public const string SINGLE_PLAYER_IMAGE = "default";
    protected DynamicWWWImage _DynamicImage = null;
    protected BoxCollider _Collider = null;

	private void Awake()
	{
		awake();
	}
	
	private void Start()
	{
		start();
	}
	
	public virtual void clean()
	{
		_DynamicImage = null;
		_Collider = null;
	}


    //----------------------------------------------------------------
    protected virtual void awake()
    {
        _DynamicImage = GetComponent<DynamicWWWImage>();
        _Collider = GetComponent<BoxCollider>();
    }
    //----------------------------------------------------------------
    protected virtual void start()
    {
    }
    //----------------------------------------------------------------
    public void setImage(string url, int depth = -1)
    {
        // The value "default" loads the built-in single-player picture instead of fetching a URL.
        if (url == SINGLE_PLAYER_IMAGE)
        {
            _DynamicImage.loadSinglePlayerImage();
        }
        else
        {
            _DynamicImage.loadImage(url);
        }

        // A negative depth, including the default -1, leaves the image depth unchanged.
        if (depth >= 0)
            _DynamicImage.setDepth(depth);
    }
    //----------------------------------------------------------------
    public Vector3 getSize()
    {
        return _Collider.size;
    }
}
