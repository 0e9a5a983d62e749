/*
 * Asks for the size of one user's inbox. The constructor keeps the user id, and WriteTo sends it
 * as "uid" under message type GET_INBOX_SIZE_REQUEST.
 */
using UnityEngine;
using SimpleJSON;

namespace com.valnoza.services.account
{
	public class GetInboxSizeRequest : ServiceRequest
	{
		//--------------------------------------
		// CONSTANTS
		//--------------------------------------
		public	const  string	NAME          = "GetInboxSizeRequest";
		/// <summary>
		/// Type 19. GetInboxSizeReponse decodes the reply, which has type 20.
		/// </summary>
		public	const  int		messageType   = ServerConfig.GET_INBOX_SIZE_REQUEST;
		string 					_UserId				  = string.Empty;
		//--------------------------------------
		// PUBLIC METHODS
		//--------------------------------------
		public GetInboxSizeRequest ( string userId ) : base()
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
	        // The uid is the only field written.
	        x["uid"] 									=  _UserId;		
			
		}
	}
}
