/*
 * Event dispatcher attached to a UI object that turns the click, press and drag messages it
 * receives into InteractiveEvents. Each event is sent to the listeners registered for its type. A
 * static helper finds such an object by a dotted "Parent.Child" name.
 */
using UnityEngine;

public class InteractiveObject : EventDispatcher
{
		private int _id = -1;
		private string _StringId = string.Empty;

		public InteractiveObject()
		{
		}

		public int id
		{
				get{ return _id; }
				set{ _id = value; }
		}
		
		public string stringId
		{
				get{ return _StringId; }
				set{ _StringId = value; }
		}

		// Event listener METHODS
		public void OnClick()
		{
				// Unity overloads equality, so a destroyed component compares equal to null and
				// raises no event.
				if (this != null)
				{
						IBaseEvent baseEvent = new InteractiveEvent(InteractiveEvent.ON_CLICK, this.transform);

						this.dispatch(baseEvent);
				}
		}

		void OnPress(bool isDown)
		{
				if (this != null)
				{
						// Only the press-down is dispatched; the release is ignored.
						if (isDown)
						{
								IBaseEvent baseEvent = new InteractiveEvent(InteractiveEvent.ON_PRESS, this.transform);

								this.dispatch(baseEvent);
						}
				}
		}

		void OnDrag(Vector2 delta)
		{
				if (this != null)
				{
						// Dispatched on every drag message; the delta is not passed on.
						IBaseEvent baseEvent = new InteractiveEvent(InteractiveEvent.ON_DRAG, this.transform);

                        this.dispatch(baseEvent);
				}
		}

		public static InteractiveObject FindInteractiveObject(string buttonName)
		{
				char[] buttonDivider = new char[] { '.' };
				Transform btnObject = null;
				InteractiveObject tmpBtnScript = null;

				string[] btnNameDivided = buttonName.Split(buttonDivider);

					// Only the last two dot-separated parts are used, as parent and child. A name
					// without a dot makes the index -1 and throws.
					string btnName = btnNameDivided[btnNameDivided.Length - 1];
					string btnParent = btnNameDivided[btnNameDivided.Length - 2];

					if (GameObject.Find(btnParent) != null)
					{
							// Transform.Find looks among the parent's children, so the child must
							// sit directly under the found parent object.
							btnObject = GameObject.Find(btnParent).transform.Find(btnName);
					}
				

				if (btnObject != null)
				{
						tmpBtnScript = btnObject.gameObject.GetComponent(typeof(InteractiveObject)) as InteractiveObject;
				}

				if (tmpBtnScript == null)
				{
						Debug.LogError("ERROR: Cant find object or cant find InteractiveObject component! URL: " + buttonName);
				}

				return tmpBtnScript;
		}

}
