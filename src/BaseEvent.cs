/*
 * Event payload that carries a type string, an optional target transform and optional string data,
 * plus a tile or a background type. Setting the tile clears the background type and setting the
 * background type clears the tile, so at most one of them is meaningful at a time.
 */
using UnityEngine;
using System.Collections.Generic;

public class BaseEvent : IBaseEvent
{
		private string mEventType = string.Empty;
		private Transform mTarget;
		private List<string> mDataList;

        private Tile    _Tile;
        private int     _BGType;
        
        public BaseEvent(string eventType, Transform targetObject = null, List<string> dataList = null)
		{
				this.mEventType = eventType;

				if (targetObject != null)
				{
						this.mTarget = targetObject;
				}

				if (dataList != null)
				{
						this.mDataList = dataList;
				}
		}

		public string type
		{
				get { return mEventType; }
		}
        
        public Tile tile
        {
                get { return _Tile; }

                set
                {
                        // A tile event has background type 0.
                        _BGType = 0;
                        _Tile = value; 
                }
        }

        public int bgType
        {
                get { return _BGType; }

                set
                {
                        _Tile = null;
                        _BGType = value;
                }
        }

        public Vector3 pos { get; set; }

        public Transform target
		{
				get { return mTarget; }
		}

		public Transform targetParent
		{
				// Throws a NullReferenceException when the event was built without a target or the
				// target has no parent.
				get { return mTarget.parent.transform; }
		}

		public string targetPath
		{
				// A target "PlayButton" under "UI Root" gives "UI Root.PlayButton", the same
				// dotted form that InteractiveObject.FindInteractiveObject splits.
				get { return targetParent.name + "." + target.name; }
		}

		public List<string> data
		{
				get { return mDataList; }
		}
}
