/*
 * Builds the account info reply from JSON: uid is read as text, and the node itself is kept.
 */
using UnityEngine;
using SimpleJSON;

namespace com.valnoza.services.account
{
    /// <summary>
    /// Answer to UpdateAndGetAccountInfoRequest; levelsNode holds the whole response, whose
    /// "synced_levels" GeneralManager.saveProgressionFromServer merges.
    /// </summary>
    public class UpdateAndGetAccountInfoResponse : ServiceResponse
    {
        public	const  string	NAME          = "UpdateAndGetAccountInfoResponse";
        public	const  int		messageType   = ServerConfig.UPDATE_ADND_GET_ACCOUNT_INFO_RESPONSE;

		public string			uid		 			= string.Empty;
		public JSONNode			levelsNode;

		public UpdateAndGetAccountInfoResponse ( JSONNode node ) : base()
		{
			// uid holds the text read at parse time, while levelsNode keeps a reference to the
			// node, so later edits to the node show only through levelsNode.
			uid						= node["uid"].Value;
			levelsNode				= node;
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
        /// Adds no fields, so writing this response out does not carry uid or the levels.
        /// </summary>
        override public void WriteTo(JSONClass x)
        {
        }

        public static UpdateAndGetAccountInfoResponse ParseJson(JSONNode node)
        {
            return new UpdateAndGetAccountInfoResponse(node);
        }
    }
}
