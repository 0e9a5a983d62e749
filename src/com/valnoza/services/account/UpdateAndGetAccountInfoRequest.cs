using UnityEngine;
using SimpleJSON;

namespace com.valnoza.services.account
{
    /// <summary>
    /// Actor: Client
    ///
    /// Action: Sends the local level scores of a known account with its Facebook token; the server
    /// merges them and answers with the account's synced levels.
    ///
    /// Expected Response: UpdateAndGetAccountInfoResponse
    /// </summary>
    public class UpdateAndGetAccountInfoRequest : ServiceRequest
    {
        public	const  string	NAME          = "UpdateAndGetAccountInfoRequest";
        public	const  int		messageType   = ServerConfig.UPDATE_ADND_GET_ACCOUNT_INFO_REQUEST;

        private string			_UserId = string.Empty;
        private string			_AuthToken = string.Empty;
        private int[]			_ProgressionData;

		public UpdateAndGetAccountInfoRequest ( string userId, string authToken, int[] levelsData ) : base()
		{
			_UserId					= userId;
			_AuthToken				= authToken;
			_ProgressionData		= levelsData;
		}

        override public string Name
        {
            get { return NAME; }
        }

        override public int MessageType
        {
            get { return messageType; }
        }

        /// <summary>
        /// Levels go out as in FacebookConnectRequest: "levels":[{"0":s0},{"1":s1},...].
        /// </summary>
        override public void WriteTo(JSONClass x)
        {
			x["uid"]								= _UserId;
			x["auth_token"] 						= _AuthToken;
			for ( int i =0; i < _ProgressionData.Length; i++ )
			{
				x["levels"][i][i+string.Empty].AsInt	=	_ProgressionData[i];
			}
        }
    }
}
