/*
 * Requests the leaderboard for one level. The constructor keeps the user id and turns the level
 * number into a string. WriteTo then sends both, as "uid" and "level".
 */
using UnityEngine;
using SimpleJSON;

namespace com.valnoza.services.account
{
	public class GetTopScoresAtLevelRequest : ServiceRequest
	{
		//--------------------------------------
		// CONSTANTS
		//--------------------------------------
		public	const  string	NAME          = "GetTopScoresAtLevelRequest";
		/// <summary>
		/// Type 11, paired in ServerConfig with GET_TOP_SCORES_AT_LEVEL_RESPONSE (12).
		/// </summary>
		public	const  int		messageType   = ServerConfig.GET_TOP_SCORES_AT_LEVEL_REQUEST;
		string 					_UserId				  = string.Empty;
		string 					_LevelId				  = string.Empty;
		//--------------------------------------
		// PUBLIC METHODS
		//--------------------------------------
		public GetTopScoresAtLevelRequest ( string userId, int level ) : base()
		{
			_UserId				 						= userId;	
			// Concatenating with an empty string gives the int's decimal text, e.g. level 42
			// becomes "42", so the level goes out as a JSON string and not a number.
			_LevelId									= level + string.Empty;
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
	        x["uid"] 									=  _UserId;		
			x["level"] 									=  _LevelId;			
		}
	}
}
