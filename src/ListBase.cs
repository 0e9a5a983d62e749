/*
 * Finds a list's root GameObject by name, under a given transform when one is passed and
 * scene-wide otherwise. It caches the root's UIPanel and UIScrollView and the UIRoot above it.
 * Missing parts are only logged, so these fields can stay null. Setting either viewport size
 * applies soft clipping with the stored width and height.
 */
using UnityEngine;
	
public class ListBase
{
	private GameObject _RootGO;
	private UIPanel _ListUIPanel;
	private UIRoot _UiRoot;
	private UIScrollView _UiScrollView;
				
	protected float _Width;
	protected float _Height;
			
	public ListBase(string mainName, Transform t = null)
	{
		if(t != null)
		{
			Transform found = t.FindChild(mainName);
			_RootGO = found != null ? found.gameObject : null;
		}
		else
		{
			_RootGO = GameObject.Find(mainName);
		}
			
		if(_RootGO != null){
			_ListUIPanel = _RootGO.GetComponent<UIPanel>();
			
			//get the UiRoot
			_UiRoot = NGUITools.FindInParents<UIRoot>(_RootGO);
			_UiScrollView = _RootGO.GetComponent<UIScrollView>();
				
			if(!_ListUIPanel || !_UiRoot || !_UiScrollView){
				Debug.LogError("INIT ListBase, Could not find all the parts");
			}
		}else{
			Debug.LogError("INIT ListBase, Could not find parent with name: " + mainName);
		}
			
	}
	
	/// <summary>
	/// Drops the cached references only; the GameObjects themselves are left in place.
	/// </summary>
	public virtual void clean()
	{
		_RootGO = null;
		_ListUIPanel = null;
		_UiRoot = null;
		_UiScrollView = null;
	}
		
	//variables getting and setting		
	public UIPanel uiPanel { get {return _ListUIPanel; } }
			
	//clipping
	private void updateClippingGuides()
	{
		_ListUIPanel.clipping = UIDrawCall.Clipping.SoftClip;
		// The clip region is centred on the panel's origin, with the viewport as its size. For
		// example, 400 by 600 clips to a 400x600 box around the root.
		_ListUIPanel.baseClipRegion = new Vector4(0,0, _Width, _Height);
	}
		
	public float viewPortWidth
	{
		get { return _Width; }
		// Each setter re-applies clipping with both current values. Setting the width first clips
		// with a height of 0 until the height is set.
		set { _Width = value; updateClippingGuides(); }
	}
		
	public float viewPortHeight
	{
		get { return _Height; }
		set { _Height = value; updateClippingGuides(); }
	}
		
	public UIRoot uiRoot { get {return _UiRoot; } }
	public UIScrollView uiScrollView { get { return _UiScrollView;} }
	public GameObject rootGameObject { get { return _RootGO; } }
}
