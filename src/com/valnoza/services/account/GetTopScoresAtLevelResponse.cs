/*
 * Decodes a level leaderboard reply. uid and level are kept as strings, and the leaderboard node
 * is held unparsed for callers to walk. ParseJson is the factory, and WriteTo writes nothing.
 */
using UnityEngine;
using SimpleJSON;

namespace com.valnoza.services.account
{
    public class GetTopScoresAtLevelResponse : ServiceResponse
    {
        //--------------------------------------
        // CONSTANTS
        //--------------------------------------
        public	const  string	NAME          = "GetTopScoresAtLevelResponse";
        /// <summary>
        /// Type 12, the reply to GET_TOP_SCORES_AT_LEVEL_REQUEST (11).
        /// </summary>
        public	const  int		messageType   = ServerConfig.GET_TOP_SCORES_AT_LEVEL_RESPONSE;
		public	JSONNode		_Leaderboard;
		public	string			_Uid					= string.Empty;
		/// <summary>
		/// The level stays text, in the same form the request sends it, e.g. "42".
		/// </summary>
		public	string			_Level				= string.Empty;

        //--------------------------------------
        // FACTORY METHODS
        //--------------------------------------
		public GetTopScoresAtLevelResponse ( JSONNode node ) : base()
		{
			_Uid							= node["uid"].Value;
			_Level							= node["level"].Value;
			// The node is kept as is, so the entry layout is whatever the server put under
			// "leaderboard".
			_Leaderboard					= node["leaderboard"];			
			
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

        public static GetTopScoresAtLevelResponse ParseJson(JSONNode node)
        {
            return new GetTopScoresAtLevelResponse(node);
        }
    }
}
