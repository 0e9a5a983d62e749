using UnityEngine;
using SimpleJSON;

namespace com.valnoza.services.account
{
    /// <summary>
    /// Actor: Client
    ///
    /// Action: Tells the server that an inbox message was accepted or declined, so it leaves the
    /// inbox. The client grants the message's reward once the answer arrives.
    ///
    /// Expected Response: UsedItemReponse
    /// </summary>
    public class UsedItemRequest : ServiceRequest
    {
        public	const  string	NAME          = "UsedItemRequest";
        public	const  int		messageType   = ServerConfig.USED_ITEM_REQUEST;

		private string			_UserId = string.Empty;
		private InboxMessage	_Message;
		private bool			_Accept;

		public UsedItemRequest ( string userId, InboxMessage message, bool accept ) : base()
		{
			_UserId				= userId;
			_Message			= message;
			_Accept				= accept;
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
        /// Uses the inbox's own field names: "msg_id" and "item_type" as strings, and "accept" as
        /// "1" or "0".
        /// </summary>
        override public void WriteTo(JSONClass x)
        {
			x["uid"]				= _UserId;
			x["msg_id"]				= _Message.messageId;
			x["item_type"]			= _Message.messageType.ToString();
			x["accept"]				= _Accept ? "1" : "0";
		}
    }
}
