using UnityEngine;
using SimpleJSON;

namespace com.valnoza.services.account
{
    /// <summary>
    /// Answer to UsedItemRequest; it carries nothing the client reads, its arrival is the success.
    /// </summary>
    public class UsedItemReponse : ServiceResponse
    {
        public	const  string	NAME          = "UsedItemReponse";
        public	const  int		messageType   = ServerConfig.USED_ITEM_REPONSE;

		public UsedItemReponse ( JSONNode node ) : base()
		{
		}

        override public string Name
        {
            get { return NAME; }
        }

        override public int MessageType
        {
            get { return messageType; }
        }

        override public void WriteTo(JSONClass x)
        {
        }

        public static UsedItemReponse ParseJson(JSONNode node)
        {
            return new UsedItemReponse(node);
        }
    }
}
