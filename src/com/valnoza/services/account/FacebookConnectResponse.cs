using UnityEngine;
using SimpleJSON;

namespace com.valnoza.services.account
{
    /// <summary>
    /// Message details:
    /// 
    /// Actor: Client 
    /// 
    /// Action: Authenticate a user.  If the user is already connected to a FB account the server will authenticate
    /// with that account.  If the user is new then an account will be setup with facebook for them.
    /// 
    /// Expected Response: FacebookConnectResponse
    /// Timeout Event: "FacebookConnectRequestTimedOut"
    /// </summary>
    public class FacebookConnectResponse : ServiceResponse
    {
        //--------------------------------------
        // CONSTANTS
        //--------------------------------------
        public	const  string	NAME          = "FacebookConnectResponse";
        public	const  int		messageType   = ServerConfig.FACEBOOK_CONNECT_RESPONSE;

		public string			uid		 			= string.Empty;
		public string			password			= string.Empty;
		public JSONNode			levelsNode;

        //--------------------------------------
        // FACTORY METHODS
        //--------------------------------------
		public FacebookConnectResponse ( JSONNode node ) : base()
		{
			// Missing keys read as empty strings in SimpleJSON, so uid or password can be empty
			// but not null.
			password				= node["password"].Value;
			// The account id comes from the "id" key, while the other responses read "uid".
			uid						= node["id"].Value;
			// This holds the whole response node, not a "levels" child, so readers index into it
			// themselves.
			levelsNode				= node;
			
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

        public static FacebookConnectResponse ParseJson(JSONNode node)
        {
            return new FacebookConnectResponse(node);
        }
    }
}
