/*
 * Uploads a user's level progression. The constructor takes the uid and a dictionary mapping level
 * keys to values. WriteTo writes each entry as a one-key object into a "history" array, in the
 * order the dictionary enumerates.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;

namespace com.valnoza.services.account
{
	public class SetLevelInfoRequest : ServiceRequest
	{
		//--------------------------------------
		// CONSTANTS
		//--------------------------------------
		public	const  string	NAME          = "SetLevelInfoRequest";
		public	const  int		messageType   = ServerConfig.SET_LEVEL_INFO_REQUEST;
		
		string							_UserId				  = string.Empty;
		/// <summary>
		/// The empty dictionary default is always replaced by the constructor argument.
		/// </summary>
		Dictionary<string, int>			_Levels				  = new Dictionary<string, int> ();
		//--------------------------------------
		// PUBLIC METHODS
		//--------------------------------------
		public SetLevelInfoRequest ( string userId, Dictionary<string, int> progressionList ) : base()
		{
			_UserId								= userId;
			_Levels								= progressionList;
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
			x["uid"] 							=	_UserId;
			int 		i						= 0;
			foreach ( KeyValuePair<string, int> entry in _Levels ) {
				// Indexing history by a running i builds one element per entry, e.g. {"1":3,"2":1}
				// becomes history [{"1":3},{"2":1}].
				x["history"][i][entry.Key].AsInt	=	entry.Value;
				i++;
			}
		}
	}
}
