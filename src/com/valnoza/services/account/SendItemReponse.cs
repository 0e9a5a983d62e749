/*
 * Handles the reply to a send-item request. The constructor logs the raw node. When both the
 * success and fail entries compare non-null, it shows a popup with the success count and the fail
 * array. Because construction has this UI side effect, ParseJson shows the popup as it parses.
 */
using UnityEngine;
using SimpleJSON;

namespace com.valnoza.services.account
{
    public class SendItemReponse : ServiceResponse
    {
        //--------------------------------------
        // CONSTANTS
        //--------------------------------------
        public	const  string	NAME          = "SendItemReponse";
        public	const  int		messageType   = ServerConfig.SEND_ITEM_RESPONSE;

        //--------------------------------------
        // FACTORY METHODS
        //--------------------------------------
		public SendItemReponse ( JSONNode node ) : base()
		{
			FbDebug.Log(node);
			
			
			//This node contains 	 "success":[...], "fail":[...]
			if ( node["success"] != null && node["fail"] != null )
			{
				// The two lists are used differently: successes only as a count, fails as the
				// whole array. For example, 3 successes and 1 fail show a count of 3 with the
				// one-element fail array.
				JSONArray successes = node["success"].AsArray;
				JSONArray fails = node["fail"].AsArray;
				RequestInfoPopper.show(successes.Count,fails);
			}
			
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

        public static SendItemReponse ParseJson(JSONNode node)
        {
            return new SendItemReponse(node);
        }
    }
}
