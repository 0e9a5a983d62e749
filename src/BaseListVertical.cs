/*
 * Stacks prefab instances vertically under a list root that ListBase finds, and keeps its own list
 * of wrapped items. Every item is laid out again whenever an item is added or removed. Each item's
 * y offset is its index times the sum of the spacing and that item's own scaled height.
 */
using UnityEngine;
using System.Collections.Generic;
	
public class BaseListVertical : ListBase
{
	
	private GameObject _TempObject;
	private ListObject _TempListObject;
	private List<IListObject> _ListContent = new List<IListObject>();
	private Vector3 _TempVector = Vector3.zero;
	private float _SpacingH;
		
	//constructor
	public BaseListVertical(string mainName, Transform t = null, float spacingH = 0) : base(mainName, t)
	{
		_SpacingH = spacingH;
	}
			
	/// <summary>
	/// Instantiates the prefab at url under rootGameObject, wraps it in a ListObject, and applies a
	/// uniform scale. It appends the item, then re-positions the whole list.
	/// </summary>
	public ListObject addInstantiate(string url, float scale = 1)
	{
		_TempObject = Utils.instantiatePrefabToParent(url, rootGameObject);
		if(_TempObject != null){
			
			_TempListObject = new ListObject(_TempObject);
			// The scale is applied before positionItems runs, because the layout reads each item's
			// height after scaling.
			_TempListObject.gameObject.transform.localScale = Vector3.one * scale;
			_ListContent.Add(_TempListObject);
			
			positionItems();
		}
		return _TempListObject;
	}
	
	public IListObject getFromList(int index)
	{
		return _ListContent[index];
	}
	
	public int Count
	{
		get { return _ListContent.Count; }
	}
	
	public void removeFromList(string name)
	{
		
		//find the item in the list
		for(int i = 0; i < _ListContent.Count; ++i)
		{
			_TempObject = _ListContent[i].gameObject;
			if(_TempObject!= null && _TempObject.gameObject.name == name)
			{
				// The entry is removed from the list before its object is destroyed, so the layout
				// below no longer sees it. Only the first item whose name matches is removed.
				_ListContent.RemoveAt(i);
				Object.Destroy(_TempObject.gameObject);
				_TempObject = null;
							
				positionItems();
				break;
			}
		}
	}
	
	private void positionItems()
	{
		for(int i = 0; i < _ListContent.Count; ++i)
		{
			_TempObject = _ListContent[i].gameObject;
			_TempVector = Vector3.zero;
			// Uses this item's own scaled height, not the heights of the items before it. With
			// spacing 5 and items of scaled height 20, index 2 lands at y = (5 + 20) * 2 = 50.
			_TempVector.y = (_SpacingH + _ListContent[i].heightWithScale) * i;
			_TempObject.transform.localPosition = _TempVector;
		}
	}
}
