/*
 * Holds the friends-on-map reply as the raw JSON node and parses no fields, so consumers read
 * _Data directly. ParseJson builds it through the constructor, and WriteTo leaves the given object
 * untouched.
 */
using UnityEngine;
using SimpleJSON;

namespace com.valnoza.services.account
{
    public class GetFriendsOnMapResponse : ServiceResponse
    {
        //--------------------------------------
        // CONSTANTS
        //--------------------------------------
        public	const  string	NAME          = "GetFriendsOnMapResponse";
        public	const  int		messageType   = ServerConfig.GET_FRIENDS_ON_MAP_RESPONSE;
		/// <summary>
		/// The string default converts implicitly to a JSON node. The constructor always replaces
		/// it with the node it is passed.
		/// </summary>
		public	JSONNode		_Data				  = string.Empty;
        //--------------------------------------
        // FACTORY METHODS
        //--------------------------------------
		public GetFriendsOnMapResponse ( JSONNode node ) : base()
		{
			_Data							= node;
		}
        //--------------------------------------
        // PROPERTIES
        //--------------------------------------

        override public string Name
        {
            get { return NAME; }
        }

        override public int MessageType
        {
            get { return messageType; }
        }

        //--------------------------------------
        // OVERRIDES
        //--------------------------------------

        override public void WriteTo(JSONClass x)
        {
        }

        public static GetFriendsOnMapResponse ParseJson(JSONNode node)
        {
            return new GetFriendsOnMapResponse(node);
        }
    }
}
