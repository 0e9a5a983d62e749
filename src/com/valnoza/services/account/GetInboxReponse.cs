/*
 * Splits the inbox reply into three parts, each looked up by key in the constructor: the uid
 * string, the inbox node and the sender_profiles node. ParseJson is the factory entry, and WriteTo
 * leaves the given object untouched.
 */
using UnityEngine;
using SimpleJSON;

namespace com.valnoza.services.account
{
    public class GetInboxReponse : ServiceResponse
    {
        //--------------------------------------
        // CONSTANTS
        //--------------------------------------
        public	const  string	NAME          = "GetInboxReponse";
        /// <summary>
        /// Type 16, the reply to GET_INBOX_REQUEST (15).
        /// </summary>
        public	const  int		messageType   = ServerConfig.GET_INBOX_RESPONSE;
		public	JSONNode		_Inbox;
		public	JSONNode		_Senders;
		public	string			_Uid					= string.Empty;
        //--------------------------------------
        // FACTORY METHODS
        //--------------------------------------
		public GetInboxReponse ( JSONNode node ) : base()
		{
			// Assigning a node to a string uses SimpleJSON's implicit conversion to the node's
			// value.
			_Uid							= node["uid"];
			_Inbox							= node["inbox"];
			// Sender profiles come in a node of their own, separate from the inbox entries, so
			// callers match the two themselves.
			_Senders						= node["sender_profiles"];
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

        public static GetInboxReponse ParseJson(JSONNode node)
        {
            return new GetInboxReponse(node);
        }
    }
}
