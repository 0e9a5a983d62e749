using UnityEngine;
using System.Collections.Generic;

public class InteractiveEvent : BaseEvent, IBaseEvent
{
		public const string ON_CLICK = "OnClick";
		public const string ON_PRESS = "OnPress";
		public const string ON_DRAG = "OnDrag";

		/// <summary>
		/// Input event that requires a target transform. Its type is one of three constants named
		/// after the handler methods in InteractiveObject that raise them.
		/// </summary>
		public InteractiveEvent(string eventType, Transform targetObject, List<string> dataList = null)
					:base(eventType, targetObject, processDataBeforeBase(dataList))
				{
				}

		public static List<string> processDataBeforeBase(List<string> dataList = null)
		{
				if (dataList != null)
				{

				}

				// The list is passed to the base constructor unchanged.
				return dataList;
		}

}
