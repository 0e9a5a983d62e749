/*
 * Wraps the reply to the config-patch request. The constructor copies uid. It keeps the whole
 * reply node as _PatchNode only when config_patch has a non-empty value, so a null _PatchNode
 * means no patch came back. ParseJson is the factory that calls the constructor.
 */
using UnityEngine;
using SimpleJSON;

namespace com.valnoza.services.account
{
    public class GetConfigResponse : ServiceResponse
    {
        //--------------------------------------
        // CONSTANTS
        //--------------------------------------
        public	const  string	NAME          = "GetConfigResponse";
        public	const  int		messageType   = ServerConfig.GET_CONFIG_PATCH_RESPONSE;
		public	JSONNode		_PatchNode;
		public	string			_Uid					= string.Empty;
        //--------------------------------------
        // FACTORY METHODS
        //--------------------------------------
		public GetConfigResponse ( JSONNode node ) : base()
		{
			// Assigning a node to a string uses SimpleJSON's implicit conversion to the node's
			// value.
			_Uid							= node["uid"];
			if ( node != null && node["config_patch"] != null
				&& node["config_patch"].Value != string.Empty ) {
				// The whole reply is kept, not only config_patch, so readers index config_patch
				// themselves.
				_PatchNode					= node;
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

        public static GetConfigResponse ParseJson(JSONNode node)
        {
            return new GetConfigResponse(node);
        }
    }
}
