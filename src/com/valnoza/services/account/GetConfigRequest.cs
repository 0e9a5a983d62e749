/*
 * Builds the config-patch request. It reports the name "GetConfigPatchRequest", which differs from
 * the class name, and the GET_CONFIG_PATCH_REQUEST message type from ServerConfig. WriteTo adds no
 * fields to the JSON object it is given, so the request is told apart only by its name and type.
 */
using UnityEngine;
using SimpleJSON;

namespace com.valnoza.services.account
{
    public class GetConfigRequest : ServiceRequest
    {
        //--------------------------------------
        // CONSTANTS
        //--------------------------------------
        public	const  string	NAME          = "GetConfigPatchRequest";
        /// <summary>
        /// Type 3, paired in ServerConfig with GET_CONFIG_PATCH_RESPONSE (4).
        /// </summary>
        public	const  int		messageType   = ServerConfig.GET_CONFIG_PATCH_REQUEST;
        //--------------------------------------
        // PUBLIC METHODS
        //--------------------------------------

		public GetConfigRequest () : base()
		{
			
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

        }
    }
}
