/*
 * Sends an item to a set of receivers. The constructor takes the sender's user id, a JSON node of
 * receiver ids and an item type. WriteTo writes them as uid, receiver_fb_ids and item_type.
 */
using UnityEngine;
using SimpleJSON;

namespace com.valnoza.services.account
{
    public class SendItemRequest : ServiceRequest
    {
        //--------------------------------------
        // CONSTANTS
        //--------------------------------------
        public	const  string	NAME          = "SendItemRequest";
        public	const  int		messageType   = ServerConfig.SEND_ITEM_REQUEST;
        
		private JSONNode		_Ids;
		private string			_UserId					= string.Empty;
		/// <summary>
		/// The -1 default never reaches the wire, because the constructor always assigns it.
		/// </summary>
		private int				_ItemType				= -1;
        //--------------------------------------
        // PUBLIC METHODS
        //--------------------------------------
		public SendItemRequest ( string userId, JSONNode ids, int itemType  ) : base()
		{
			_UserId				= userId;
			_Ids				= ids;
			_ItemType			= itemType;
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
			x["uid"] 				= _UserId;
			// The ids node is placed in the body as given, so its shape is whatever the caller
			// built.
			x["receiver_fb_ids"]	= _Ids;
			// The item type goes out as text, e.g. 2 becomes "2".
			x["item_type"]			= _ItemType.ToString();
		}
    }
}
