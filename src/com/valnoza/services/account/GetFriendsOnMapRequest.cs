/*
 * Asks the server for the friends shown on one user's map. The constructor stores the user id, and
 * WriteTo writes it under "uid" in the outgoing JSON object. The message type is
 * GET_FRIENDS_ON_MAP_REQUEST.
 */
using UnityEngine;
using SimpleJSON;

namespace com.valnoza.services.account
{
	public class GetFriendsOnMapRequest : ServiceRequest
	{
		//--------------------------------------
		// CONSTANTS
		//--------------------------------------
		public	const  string	NAME          = "GetFriendsOnMapRequest";
		/// <summary>
		/// Type 7, paired in ServerConfig with GET_FRIENDS_ON_MAP_RESPONSE (8).
		/// </summary>
		public	const  int		messageType   = ServerConfig.GET_FRIENDS_ON_MAP_REQUEST;
		string 					_UserId				  = string.Empty;
		//--------------------------------------
		// PUBLIC METHODS
		//--------------------------------------
		public GetFriendsOnMapRequest ( string userId ) : base()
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
	        // This is the only field the request writes, so the server has to find the friends
	        // from the uid alone.
	        x["uid"] 									=  _UserId;		
			
		}
	}
}
