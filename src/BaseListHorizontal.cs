/*
 * Keeps a horizontal row of items, each instantiated from a prefab under the base class's root
 * object, and spreads them left to right across the panel's clip region. Each addInstantiate call
 * adds one item and then repositions every item, so the layout always matches the list order.
 * clean drops the item references before handing off to the base clean.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class BaseListHorizontal : ListBase {
    private GameObject _TempObject;
    private ListObject _TempListObject;
    private List<IListObject> _ListContent = new List<IListObject>();

    private Vector3 _TempVector = Vector3.zero; /// Just to prevent new Vector3s creation

    public BaseListHorizontal(String mainName, Transform t = null) : base(mainName, t) { }

    public override void clean() {
        _TempListObject = null;
        // A fresh list is assigned rather than cleared, so a list obtained earlier through the
        // list property keeps its old contents.
        _ListContent = new List<IListObject>();
        base.clean();
    }

    ///  Instatiate ands adds a new item to the list.
    public ListObject addInstantiate(String url) {
        _TempObject = Utils.instantiatePrefabToParent(url, rootGameObject);
        if (_TempObject != null) {
            _TempListObject = new ListObject(_TempObject);
            _ListContent.Add(_TempListObject);
            positionItems();
        }
        return _TempListObject;
    }

    ///  Centralizes positioning for all items.
    private void positionItems() {
        for (int i = 0; i < _ListContent.Count; i++) {
            _TempObject = _ListContent[i].gameObject;
            _TempVector = Vector3.zero;
            // Each item is centred in its own slot, measured from the left edge of the clip
            // region. For a clip width of 400 and items 100 wide, item 0 lands at -150 and item 1
            // at -50.
            _TempVector.x = -(uiPanel.finalClipRegion.z * .5f) + _ListContent[i].width * (i + .5f);
            _TempObject.transform.localPosition = _TempVector;
        }
    }

    public List<IListObject> list {
        get { return _ListContent; }
    }
}
