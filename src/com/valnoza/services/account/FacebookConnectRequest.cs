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
    public class FacebookConnectRequest : ServiceRequest
    {
        //--------------------------------------
        // CONSTANTS
        //--------------------------------------
        public	const  string	NAME          = "FacebookConnectRequest";
        public	const  int		messageType   = ServerConfig.FACEBOOK_CONNECT_REQUEST;

        private int[]			_ProgressionData;
        private string			_AuthToken = string.Empty;
        //--------------------------------------
        // PUBLIC METHODS
        //--------------------------------------

		public FacebookConnectRequest ( string authToken, int[] levelsData ) : base()
		{
			_AuthToken				= authToken;
			// The array is stored, not copied, so changes made to it before WriteTo are the ones
			// sent.
			_ProgressionData		= levelsData;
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
        // GET / SET
        //--------------------------------------

        #region get / sets
        #endregion
        //--------------------------------------
        // OVERRIDES
        //--------------------------------------

        override public void WriteTo(JSONClass x)
        {
			x["auth_token"] 						= _AuthToken;
			for ( int i =0; i < _ProgressionData.Length; i++ )
			{
				// Each level becomes its own one-key object named by its index, e.g. {3,1} gives
				// "levels":[{"0":3},{"1":1}]. An empty array adds no "levels" key, and a null
				// array throws here.
				x["levels"][i][i+string.Empty].AsInt	=	_ProgressionData[i];
			}
        }
    }
}
