/*
 * Wraps a list item GameObject and takes its size from its BoxCollider. Width and height are the
 * collider's size, and their scaled forms multiply by the object's local scale. Any UISprite or
 * UITexture on the same object is cached for callers.
 */
using UnityEngine;
	
public class ListObject : IListObject
{
	protected float _Width;
	protected float _Height;
	protected GameObject _GameObject;
	protected BoxCollider _Collider;
	protected UISprite _UISprite;
	protected UITexture _UITexture;
	private Vector3 _TempVector = Vector3.zero;
	
	public ListObject(GameObject obj)
	{
		_GameObject = obj;
		
		_Collider = _GameObject.GetComponent<BoxCollider>();
		_UISprite = _GameObject.GetComponent<UISprite>();
		_UITexture = _GameObject.GetComponent<UITexture>();
		
		// A missing object or collider is only logged; construction still completes.
		if(!_GameObject || !_Collider){
			Debug.LogError("ListObject: Problem in INIT, " + obj.name);
		}
	}
	
	public void clean()
	{
		_UITexture = null;
		_UISprite = null;
		_Collider = null;
		_GameObject = null;
	}
		
	//variables getting and setting		
	public GameObject gameObject { get { return _GameObject; } }
	public UISprite uiSprite { get { return _UISprite; } }
	public UITexture uiTexture { get { return _UITexture; } }
	
	public float width{
		get { return _Collider.size.x; }
		set { 
			// Vector3 is a struct, so the size is copied, changed and written back whole.
			// Assigning _Collider.size.x directly would not compile.
			_TempVector = _Collider.size;
			_TempVector.x = value;
			_Collider.size = _TempVector;
		}
	}
		
	public float height{
		get { return _Collider.size.y; }
		set { 
			_TempVector = _Collider.size;
			_TempVector.y = value;
			_Collider.size = _TempVector;
		}
	}
	
	public float widthWithScale
	{
		// A collider 100 wide on an object scaled 0.5 gives 50.
		get { return _Collider.size.x * _GameObject.transform.localScale.x; }
	}
		
	public float heightWithScale
	{
		get { return _Collider.size.y * _GameObject.transform.localScale.y; }
	}
}
