/*
 * Reads the inbox-size reply into an integer size and a uid string, both taken by key in the
 * constructor. ParseJson builds it, and WriteTo writes nothing.
 */
using UnityEngine;
using SimpleJSON;

namespace com.valnoza.services.account
{
    public class GetInboxSizeReponse : ServiceResponse
    {
        //--------------------------------------
        // CONSTANTS
        //--------------------------------------
        public	const  string	NAME          = "GetInboxSizeReponse";
        /// <summary>
        /// Type 20, the reply to GET_INBOX_SIZE_REQUEST (19).
        /// </summary>
        public	const  int		messageType   = ServerConfig.GET_INBOX_SIZE_RESPONSE;
		/// <summary>
		/// The -1 default never outlives construction, because the constructor always assigns _Size
		/// from AsInt.
		/// </summary>
		public	 int			_Size					= -1;
		public	string			_Uid					= string.Empty;
        //--------------------------------------
        // FACTORY METHODS
        //--------------------------------------
		public GetInboxSizeReponse ( JSONNode node ) : base()
		{
			// AsInt turns the JSON value into an int.
			_Size							= node["size"].AsInt;
			_Uid							= node["uid"].Value;

		}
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

        public static GetInboxSizeReponse ParseJson(JSONNode node)
        {
            return new GetInboxSizeReponse(node);
        }
    }
}
