/*
 * A game-level event that adds nothing to BaseEvent; only its class sets it apart.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameEvent : BaseEvent, IBaseEvent
{
		public GameEvent(string eventType, Transform targetObject = null, List<string> dataList = null)
				: base(eventType, targetObject, dataList)
		{
		}
}
