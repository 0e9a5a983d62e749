using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Event payload handed to EventDispatcher listeners; BaseEvent is the implementation.
/// </summary>
public interface IBaseEvent
{
	string type { get; }
	Tile tile { get; set; }
	int bgType { get; set; }
	Vector3 pos { get; set; }
	Transform target { get; }
	Transform targetParent { get; }
	string targetPath { get; }
	List<string> data { get; }
}
