using UnityEngine;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Maps each event type string to a multicast delegate of listeners.
/// </summary>
public class EventDispatcher : MonoBehaviour
{
		public delegate void EventDelegate(IBaseEvent baseEvent);

		protected Dictionary<string, EventDelegate> eventsDictionary = new Dictionary<string, EventDelegate>();

		/// <summary>
		/// The same method added twice is called twice per dispatch.
		/// </summary>
		public virtual void addEventListener(string eventType, EventDelegate methodDelegate)
		{
				EventDelegate del;

				if (eventsDictionary.TryGetValue(eventType, out del))
				{
						eventsDictionary[eventType] += methodDelegate;// Add more event to the delegate
				}
				else
				{
						eventsDictionary[eventType] = methodDelegate;// Add listener method for delegate
				}
		}

		public void removeEventListenerByType(string eventType)
		{
				// Drops every listener for that type at once.
				if (eventsDictionary.ContainsKey(eventType))
				{
						eventsDictionary.Remove(eventType);
				}
		}

		public virtual void removeEventListener(string eventType, EventDelegate methodDelegate)
		{
				EventDelegate del;

				if (eventsDictionary.TryGetValue(eventType, out del))
				{

						// Delegates are immutable, so the shortened delegate must be stored back
						// or removed when it becomes empty.
						del -= methodDelegate;           // Remove listener method for delegate
						if (del == null)
						{
								eventsDictionary.Remove(eventType);         // Remove type from dictionary if there is nothing in the delegate
						}
						else
						{
								eventsDictionary[eventType] = del;          // Change back to new delegate (with removed part) if there are other listeners
						}
				}
		}

		public virtual void removeAllEventListeners()
		{
				// Swaps in a fresh dictionary rather than clearing, so other holders of the old
				// dictionary keep it.
				eventsDictionary = new Dictionary<string, EventDelegate>();
		}

		public virtual void dispatch(IBaseEvent baseEvent = null)
		{
				EventDelegate del;

				// The default null argument throws here because .type is read without a check.
				if (eventsDictionary.TryGetValue(baseEvent.type, out del))
				{
					del(baseEvent);
				}
		}
}
