/*
 * Asks the server for its current time. The request has no fields, so WriteTo adds nothing and
 * only its name and message type identify it.
 */
using UnityEngine;
using SimpleJSON;

namespace com.valnoza.services.account
{
	public class GetServerTimeRequest : ServiceRequest
	{
		//--------------------------------------
		// CONSTANTS
		//--------------------------------------
		public	const  string	NAME          = "GetServerTimeRequest";
		/// <summary>
		/// 103 stands apart from the other requests numbered 1 to 24, beside the test types 100 to
		/// 102. Its reply type is 104.
		/// </summary>
		public	const  int		messageType   = ServerConfig.GET_SERVER_TIME_REQUEST;
		
		//--------------------------------------
		// PUBLIC METHODS
		//--------------------------------------
		public GetServerTimeRequest () : base()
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
