using UnityEngine;

/// <summary>
/// One entry of the scrolling lists (BaseListHorizontal, BaseListVertical); ListObject implements it.
/// </summary>
public interface IListObject
{
	GameObject gameObject { get; }
	float width { get; }
	float heightWithScale { get; }
	void clean();
}
