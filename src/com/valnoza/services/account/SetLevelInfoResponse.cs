/*
 * Decodes the set-level-info reply. The constructor reads only the uid string, and ParseJson
 * creates the object.
 */
using UnityEngine;
using SimpleJSON;

namespace com.valnoza.services.account
{
	public class SetLevelInfoResponse : ServiceResponse
	{
		//--------------------------------------
		// CONSTANTS
		//--------------------------------------
		public	const  string	NAME          = "SetLevelInfoResponse";
		/// <summary>
		/// Type 6, the reply to SET_LEVEL_INFO_REQUEST (5).
		/// </summary>
		public	const  int		messageType   = ServerConfig.SET_LEVEL_INFO_RESPONSE;

		//--------------------------------------
		// FACTORY METHODS
		//--------------------------------------
		public SetLevelInfoResponse ( JSONNode node ) : base()
		{
			// The field initializer below runs first, so this value replaces its empty default.
			_Uid					= node["uid"].Value;
		}
		public	string			_Uid					= string.Empty;
		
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
		
		public static SetLevelInfoResponse ParseJson(JSONNode node)
		{
			return new SetLevelInfoResponse(node);
		}
	}
}
