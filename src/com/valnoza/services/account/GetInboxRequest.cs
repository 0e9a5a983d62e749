/*
 * Requests one user's inbox. The constructor keeps the user id, and WriteTo sends it as "uid"
 * under message type GET_INBOX_REQUEST.
 */
using UnityEngine;
using SimpleJSON;

namespace com.valnoza.services.account
{
	public class GetInboxRequest : ServiceRequest
	{
		//--------------------------------------
		// CONSTANTS
		//--------------------------------------
		public	const  string	NAME          = "GetInboxRequest";
		/// <summary>
		/// Type 15. GetInboxReponse decodes the reply, which has type 16.
		/// </summary>
		public	const  int		messageType   = ServerConfig.GET_INBOX_REQUEST;
		string 					_UserId				  = string.Empty;
		//--------------------------------------
		// PUBLIC METHODS
		//--------------------------------------
		public GetInboxRequest ( string userId ) : base()
		{
			_UserId				 						= userId;	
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
	        // The uid is the only field written, so the request names the inbox owner and nothing
	        // else.
	        x["uid"] 									=  _UserId;		
			
		}
	}
}
